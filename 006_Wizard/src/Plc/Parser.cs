/*
 * Static helpers that pull values out of a PLC source file held as a list of lines, using line
 * indices from WizardRegion. FindAllWizardRegions builds one region per RegionName value, and the
 * extract methods read content lines by position.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Wizard.Plc
{
    public static class Parser
    {
        public static List<Definition> ExtractDefinitionsFrom(WizardRegion region, List<Definition> allDefinitions, List<string> file)
        {
            var definitionsFound = new List<Definition>();

            for (int i = region.ContentBegin; i < region.ContentEnd + 1; i++)
            {
                try
                {
                    // Regex.Split cuts at every case-sensitive "IS". The trimmed left part is the
                    // name, and the first digit run of the next part is the IO number, so "Foo IS
                    // X12" gives "Foo" and 12.
                    string[] defPair = Regex.Split(file[i], "IS");
                    string name = defPair[0].Trim();
                    string ioString = Regex.Match(defPair[1].Trim(), @"\d+").Value;

                    var matchedDefinition = allDefinitions.Find(x => x.Function.Name == name);

                    if (matchedDefinition != null)
                    {
                        // The number is written onto the entry found in allDefinitions. Lines
                        // without "IS" or without digits throw and are skipped.
                        matchedDefinition.IONumber = Int32.Parse(ioString);
                        definitionsFound.Add(matchedDefinition);
                    }

                }
                catch { /* skip lines without expected definition format */ }
            }
            return definitionsFound;
        }

        public static string ExtractDriveNameFrom(WizardRegion driveRegion, List<string> file)
        {
            // Returns the text between the first and second colon of the region's first content
            // line; a line with no colon throws.
            return file[driveRegion.ContentBegin].Split(':')[1].Trim();

        }

        public static string ExtractPLCPresetNameFrom(WizardRegion driveRegion, List<string> file)
        {
            // Reads the second content line the same way, but returns "" on any failure.
            try { return file[driveRegion.ContentBegin + 1].Split(':')[1].Trim(); } catch { return ""; }
        }

        public static string ExtractDateFrom(WizardRegion driveRegion, List<string> file)
        {
            return file[driveRegion.ContentBegin].Split(':')[1].Trim();
        }

        public static int FindDefinitionNumberOf(string name, List<string> file)
        {
            // The name is inserted into the pattern unescaped and matching ignores case; for name
            // "Bit", the line "Bit IS MEM12" gives 12, and -1 means no line matched.
            Regex reg = new Regex(@"\b" + name + @"\b\s+\bIS MEM(?<mem>[0-9]+)", RegexOptions.IgnoreCase);
            foreach (string line in file)
            {
                if (reg.IsMatch(line))
                {
                    // This takes the run of digits that follows MEM on the matched line.
                    return int.Parse(reg.Match(line).Groups["mem"].Value);
                }
            }
            return -1;
        }

        public static WizardRegion FindWizardRegion(WizardRegion.RegionName name, List<string> file)
        {
            return new WizardRegion(name, file);
        }

        public static List<WizardRegion> FindAllWizardRegions(List<string> file)
        {
            var regions = new List<WizardRegion>();

            // Regions come back in enum declaration order, and a missing region throws from the
            // constructor, so all eight must be present.
            foreach (WizardRegion.RegionName name in Enum.GetValues(typeof(WizardRegion.RegionName)))
            {
                regions.Add(FindWizardRegion(name, file));
            }
            return regions;
        }
    }
}
