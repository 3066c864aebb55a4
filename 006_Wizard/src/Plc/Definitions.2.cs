/*
 * Holds every known PLC function definition, loaded from the functions file on construction, and
 * tracks which are selected. Available, Required and Selected are lazy filters over All, so each
 * enumeration reflects the current flags. Selection changes find definitions by Function.Name and
 * change them in place. The Update and Replace methods first clear a group, then copy I/O number,
 * state and function from the incoming list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Wizard.Plc.Function;

namespace Wizard.Plc;

public class Definitions
{
	public List<Definition> All { get; private set; } = new List<Definition>();

	public Definitions()
{
	FunctionsFile.Load(this);
}

public IEnumerable<Definition> Available
{
get
{
	return All.Where(delegate(Definition definition)
	{
		Definition definition2 = definition;
		return !definition2.IsSelected;
	});
}
}

	public IEnumerable<Definition> Required => All.Where((Definition definition) => definition.Function.IsRequired);

	public IEnumerable<Definition> Selected => All.Where((Definition definition) => definition.IsSelected);

	public int FindIONumber(string name)
	{
		// The name must exist in All; otherwise Find returns null and reading IONumber throws.
		return All.Find((Definition x) => x.Function.Name == name).IONumber;
	}

	public bool IsAvailable(string name)
	{
		return Available.Any((Definition function) => function.Function.Name == name);
	}

	public bool IsRequired(string name)
	{
		return Required.Any((Definition function) => function.Function.Name == name);
	}

	public bool IsSelected(string name)
	{
		return Selected.Any((Definition x) => x.Function.Name == name);
	}

	public void ReplaceAllSelectedWith(List<Definition> definitions)
	{
		UnselectAll();
		UpdateSelectedWith(definitions);
	}

	public void Select(string name)
	{
		All.Find((Definition x) => x.Function.Name == name).IsSelected = true;
	}

public void Unselect(string name)
{
	All.Find((Definition x) => x.Function.Name == name).IsSelected = false;
}

public void UnselectAll()
{
	// Only flags change, not the list, so clearing them while enumerating the lazy Selected query
	// is allowed.
	foreach (Definition definition in Selected)
	{
		definition.IsSelected = false;
	}
}

	public void UnselectAllInputs()
	{
		List<Definition> functions = All.FindAll((Definition x) => x.Function is Input);
		foreach (Definition function in functions)
		{
			function.IsSelected = false;
		}
	}

	public void UnselectAllOutputs()
	{
		List<Definition> functions = All.FindAll((Definition x) => x.Function is Output);
		foreach (Definition function in functions)
		{
			function.IsSelected = false;
		}
	}

	public void UpdateSelectedInputs(List<Definition> definitions)
	{
		UnselectAllInputs();
		UpdateSelectedWith(definitions);
	}

	public void UpdateSelectedOutputs(List<Definition> definitions)
	{
		UnselectAllOutputs();
		UpdateSelectedWith(definitions);
	}

	private void UpdateSelectedWith(List<Definition> definitions)
	{
		foreach (Definition definition in definitions)
		{
			// Each incoming name must exist in All. The stored definition takes over the incoming
			// function object and is marked selected.
			Definition all = All.Find((Definition x) => x.Function.Name == definition.Function.Name);
			all.IONumber = definition.IONumber;
			all.IsSelected = true;
			all.State = definition.State;
			all.Function = definition.Function;
		}
	}

	/// <summary>
	/// Order-insensitive check: the lists differ if their counts differ, or if some original name
	/// has no match or a different I/O number in compared. For example, [A:3, B:5] against [B:5,
	/// A:4] returns true at A.
	/// </summary>
	public static bool AreDifferent(List<Definition> original, List<Definition> compared)
{
	if (original.Count != compared.Count)
	{
		return true;
	}
	for (int i = 0; i < original.Count; i++)
	{
		bool foundMatch = false;
		for (int j = 0; j < compared.Count; j++)
		{
			if (original[i].Function.Name == compared[j].Function.Name)
			{
				foundMatch = true;
				if (original[i].IONumber != compared[j].IONumber)
				{
					return true;
				}
			}
		}
		if (!foundMatch)
		{
			return true;
		}
	}
	return false;
}
}
