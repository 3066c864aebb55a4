/*
 * Runs configuration checks over a shared Definitions instance, each appending text to one message
 * queue, then shows the whole queue as a single numbered error message. RunAndDisplay clears the
 * queue first, so messages don't carry over between runs. Public checks called alone add to
 * whatever is already queued. The checks only read names, selection flags, I/O numbers and
 * boundary data, and change nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Wizard.Plc.Function;
using Wizard.Resources.Strings;
using Wizard.Utility;

namespace Wizard.Plc;

public class ErrorReporter
{
private readonly Definitions definitions;

private readonly List<string> errorMessageQueue;

public bool HasErrors => errorMessageQueue.Count > 0;

public ErrorReporter(Definitions definitions)
{
	this.definitions = definitions;
	errorMessageQueue = new List<string>();
}

	public void RunAndDisplay()
	{
		ClearErrorMessageQueue();
		RunErrorChecks();
		DisplayErrorMessageQueue();
	}

	public void CheckForAxisBoundaryErrors()
	{
		CheckLimitsAndHomesOn("Home");
		CheckLimitsAndHomesOn("Limit");
		CheckForRedundantLimits();
	}

	public void CheckForMistConflicts()
{
	// Flags selecting both RouterDustCollection and Flood; each conflict found adds two messages.
	bool MillDust = definitions.IsSelected("RouterDustCollection");
	bool MillFlood = definitions.IsSelected("Flood");
	if (MillDust && MillFlood)
	{
		errorMessageQueue.Add(Wizard.Resources.Strings.Messages.DustandFloodError);
		errorMessageQueue.Add(Wizard.Resources.Strings.Messages.MillDustandFlood);
	}
}

public void CheckForDustConflicts()
{
	bool isVacuum = definitions.IsSelected("RouterVacuumHoldDown");
	bool isMist = definitions.IsSelected("Mist");
	if (isVacuum && isMist)
	{
		errorMessageQueue.Add(Wizard.Resources.Strings.Messages.VacuumandMistError);
		errorMessageQueue.Add(Wizard.Resources.Strings.Messages.MillVacuumandMist);
	}
}

public void CheckForToolDrawConflicts()
{
	bool isDraw = definitions.IsSelected("DrawBarReleased");
	bool isUnclamped = definitions.IsSelected("ToolIsUnclamped");
	if (isDraw && isUnclamped)
	{
		errorMessageQueue.Add(Wizard.Resources.Strings.Messages.DrawBarandUnclampedError);
	}
}

	public void CheckForG540SpindleConflicts()
	{
		// Spindle control has three groups (G540, standard forward/reverse, VFD); any two selected
		// together is an error, reported with one message.
		bool isG540 = definitions.IsSelected("G540SpinFwdOff") || definitions.IsSelected("G540SpinRevOff");
		bool isStandardSpindle = definitions.IsSelected("SpinFWD") || definitions.IsSelected("SpinREV");
		bool isVFD = definitions.IsSelected("VFDEnable_O") || definitions.IsSelected("VFDDirection_O");
		if ((isG540 && isStandardSpindle) || (isG540 && isVFD) || (isStandardSpindle && isVFD))
		{
			errorMessageQueue.Add(Wizard.Resources.Strings.Messages.CheckSchematics);
		}
	}

	public void CheckForInvalidIOAssignments()
	{
		foreach (Definition definition in definitions.Selected)
		{
			// An empty RestrictedTo list allows any I/O number.
			if (definition.Function.RestrictedTo.Count == 0)
			{
				continue;
			}
			bool IONumberIsValid = definition.Function.RestrictedTo.Contains(definition.IONumber);
			if (IONumberIsValid)
			{
				continue;
			}
			// Lists the allowed numbers comma separated; restrictions 1, 2 and 3 give 1, 2, 3.
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < definition.Function.RestrictedTo.Count; i++)
			{
				if (i != 0)
				{
					builder.Append(", ");
				}
				builder.Append(definition.Function.RestrictedTo[i]);
			}
			errorMessageQueue.Add(definition.Function.Name + " " + Wizard.Resources.Strings.Messages.IOAssigned + string.Format(" {0}.", builder));
		}
	}

	public void CheckForRequiredDefinitions()
	{
		// Required yields only definitions whose function is marked required; each unselected one
		// gets its own message.
		foreach (Definition required in definitions.Required)
		{
			string name = required.Function.Name;
			if (!definitions.IsSelected(name))
			{
				errorMessageQueue.Add(name + " " + Wizard.Resources.Strings.Messages.RequiredDef);
			}
		}
	}

	private void ClearErrorMessageQueue()
	{
		errorMessageQueue.Clear();
	}

	private void DisplayErrorMessageQueue()
{
	if (errorMessageQueue.Count <= 0)
	{
		return;
	}
	StringBuilder message = new StringBuilder();
	message.AppendLine(Wizard.Resources.Strings.Messages.CorrectPLCError + "\n");
	for (int i = 0; i < errorMessageQueue.Count; i++)
	{
		// Messages are numbered from 1 in queue order.
		message.AppendLine(string.Format("{0}. {1}", i + 1, errorMessageQueue[i]));
	}
	MessageUtils.ShowErrorMessage(message.ToString());
}

private void RunErrorChecks()
	{
		// This order sets the order in which messages are numbered.
		CheckForRequiredDefinitions();
		CheckForAxisBoundaryErrors();
		CheckForInvalidIOAssignments();
		CheckForG540SpindleConflicts();
		CheckForMistConflicts();
		CheckForDustConflicts();
		CheckForToolDrawConflicts();
	}

/// <summary>
/// When the catch-all input named type plus All is selected, any other selected function whose name
/// contains type, except SlavedHomeInput, conflicts with it. Only one message is added, however
/// many conflict.
/// </summary>
private void CheckLimitsAndHomesOn(string type)
{
	if (!definitions.IsSelected(type + "All"))
	{
		return;
	}
	foreach (Definition definition in definitions.Selected)
	{
		if (definition.Function.Name.Contains(type) && definition.Function.Name != type + "All" && definition.Function.Name != "SlavedHomeInput")
		{
			errorMessageQueue.Add(string.Format(Wizard.Resources.Strings.Messages.Homeinput, type, type));
			break;
		}
	}
}

private void CheckForRedundantLimits()
{
	List<Definition> allBoundaryDefinitions = Enumerable.ToList(definitions.Selected).FindAll((Definition x) => x.Function is Boundary);
	for (int axis = 1; axis <= Constants.NumAxes; axis++)
	{
		List<Definition> axisDefinitions = allBoundaryDefinitions.FindAll((Definition x) => ((Boundary)x.Function).Axis == axis);
		// Only axes with a selected HomeLimit are checked. Name matching counts the HomeLimit
		// itself in both the Home and Limit tallies, so a lone HomeLimit gives 1 and 1 and passes.
		if (!Enumerable.Any(axisDefinitions, (Definition x) => x.Function.Name.Contains("HomeLimit")))
		{
			continue;
		}
		Definition homeLimitAxis = axisDefinitions.Find((Definition x) => x.Function.Name.Contains("HomeLimit"));
		int numHomeDefinitions = Enumerable.Count(axisDefinitions, (Definition x) => x.Function.Name.Contains("Home"));
		int numLimitDefinitions = Enumerable.Count(axisDefinitions, (Definition x) => x.Function.Name.Contains("Limit"));
		// Example: a HomeLimit plus another Home input on axis 2 gives a count of 2 and one
		// message for axis 2.
		if (numHomeDefinitions > 1)
		{
			errorMessageQueue.Add(Wizard.Resources.Strings.Messages.HomeInputError + string.Format(" {0}.", axis));
		}
		if (numLimitDefinitions <= 1)
		{
			continue;
		}
		// Each other limit sharing the HomeLimit's direction adds its own message, so two such
		// limits add two.
		foreach (Definition definition in axisDefinitions)
		{
			bool isNotHomeLimit = !definition.Function.Name.Contains("HomeLimit");
			bool isSameDirection = ((Boundary)definition.Function).Direction == ((Boundary)homeLimitAxis.Function).Direction;
			if (isNotHomeLimit && isSameDirection)
			{
				errorMessageQueue.Add(Wizard.Resources.Strings.Messages.LimitinSameDir + string.Format(" {0}.", axis));
			}
		}
	}
}
}
