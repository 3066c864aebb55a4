/*
 * Pairs a PLC function with its assigned I/O number, selection flag and input state, defaulting to
 * an input function and normally closed. Instances sort by the function's display name, with null
 * sorting first.
 */
using System;
using Wizard.Plc.Function;

namespace Wizard.Plc;

public class Definition : IComparable<Definition>
{
	public PlcFunction Function { get; set; } = new Wizard.Plc.Function.Input();


public int IONumber { get; set; }

	public bool IsSelected { get; set; }


public InputType State { get; set; } = InputType.NormallyClosed;

	public string DisplayName { get; set; } = string.Empty;

	public int SortByName(string name1, string name2)
	{
		return name1.CompareTo(name2);
	}

	public int CompareTo(Definition other)
	{
		if (other == null)
		{
			return 1;
		}
		return Function.DisplayName.CompareTo(other.Function.DisplayName);
	}

	public override string ToString()
	{
		return Function.ToString();
	}
}
