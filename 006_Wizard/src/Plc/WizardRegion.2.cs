/*
 * Locates a named section of PLC source between a #wizardregion marker and the next #endregion
 * line, storing the inclusive line range of its content. Both bounds are -1 when the begin marker
 * is missing; only ContentEnd is -1 when no end marker follows.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Wizard.Resources.Strings;

namespace Wizard.Plc;

public class WizardRegion
{
	public enum RegionName
	{
		Date,
		Inputs,
		Outputs,
		MemoryBits,
		Configuration,
		Drive
	}

	public int ContentBegin { get; }

	public int ContentEnd { get; }

	public string Name { get; }

	public WizardRegion(RegionName name, List<string> file)
	{
		try
		{
			Name = Enum.GetName(typeof(RegionName), name);
			string BeginToken = "\\#wizardregion " + Name;
			string end = "\\#endregion";
			ContentBegin = FindContentStartLine(file, BeginToken);
			ContentEnd = ((ContentBegin != -1) ? FindContentEndLine(file, ContentBegin, end) : (-1));
		}
		catch (Exception ex)
		{
			if (ex is ArgumentOutOfRangeException)
			{
				throw new ArgumentOutOfRangeException(Wizard.Resources.Strings.Messages.MissingWizardRegion + string.Format(" {0}!", name));
			}
			throw;
		}
	}

	public static int FindContentEndLine(List<string> file, int startline, string token)
	{
		Regex regex = new Regex(token);
		for (int i = startline; i < file.Count; i++)
		{
			if (regex.IsMatch(file[i]))
			{
				return i - 1;
			}
		}
		return -1;
	}

	public static int FindContentStartLine(List<string> file, string token)
	{
		Regex regex = new Regex(token);
		for (int i = 0; i < file.Count; i++)
		{
			if (regex.IsMatch(file[i]))
			{
				return i + 1;
			}
		}
		return -1;
	}
}
