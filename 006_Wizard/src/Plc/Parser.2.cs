/*
 * Static helpers that pull values out of PLC source lines, using WizardRegion bounds to find the
 * Wizard-managed sections. FindAllWizardRegions builds one region per RegionName value, in
 * declaration order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Wizard.Resources.Strings;

namespace Wizard.Plc;

public static class Parser
{
	/// <summary>
	/// Walks lines ContentBegin through ContentEnd inclusive. For a line like SpinFWD IS OUT5, the
	/// name is SpinFWD and the I/O number is 5, the first digits after IS. Matching definitions
	/// from allDefinitions are updated in place and returned; unknown names are skipped.
	/// </summary>
	public static List<Definition> ExtractDefinitionsFrom(WizardRegion region, List<Definition> allDefinitions, List<string> file)
	{
		List<Definition> FunctionsParsed = new List<Definition>();
		for (int i = region.ContentBegin; i < region.ContentEnd + 1; i++)
		{
			string[] line = System.Text.RegularExpressions.Regex.Split(file[i], "IS");
			string functionName = line[0].Trim();
			string ioNumber = System.Text.RegularExpressions.Regex.Match(line[1].Trim(), "\\d+").Value;
			Definition function = allDefinitions.Find((Definition x) => x.Function.Name == functionName);
			if (function != null)
			{
				function.IONumber = int.Parse(ioNumber);
				FunctionsParsed.Add(function);
			}
		}
		return FunctionsParsed;
	}

	public static string ExtractDriveNameFrom(WizardRegion driveRegion, List<string> file)
	{
		// Returns the text after the first colon, up to any second colon, trimmed.
		string[] line = System.Text.RegularExpressions.Regex.Split(file[driveRegion.ContentBegin], ":");
		string driveName = line[1].Trim();
		return driveName;
	}

	public static string ExtractDateFrom(WizardRegion driveRegion, List<string> file)
	{
		string[] line = System.Text.RegularExpressions.Regex.Split(file[driveRegion.ContentBegin], ":");
		string driveName = line[1].Trim();
		return driveName;
	}

	public static int FindDefinitionNumberOf(string name, List<string> file)
{
	// Matches the name as a whole word followed by IS MEM and digits, ignoring case. Returns the
	// first number on the first matching line, or -1 if no line matches.
	System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("\\b" + name + "\\b\\s+\\bIS MEM[0-9]+", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
	foreach (string line in file)
	{
		if (regex.IsMatch(line))
		{
			string index = System.Text.RegularExpressions.Regex.Match(line, "\\d+").Value;
			return int.Parse(index);
		}
	}
	return -1;
}

	public static WizardRegion FindWizardRegion(WizardRegion.RegionName name, List<string> file)
	{
		WizardRegion region = new WizardRegion(name, file);
		return region;
	}

	public static List<WizardRegion> FindAllWizardRegions(List<string> file)
	{
		WizardRegion.RegionName[] values = (WizardRegion.RegionName[])Enum.GetValues(typeof(WizardRegion.RegionName));
List<WizardRegion> allRegions = new List<WizardRegion>();
foreach (WizardRegion.RegionName name in values)
{
	allRegions.Add(FindWizardRegion(name, file));
}
return allRegions;
	}
}
