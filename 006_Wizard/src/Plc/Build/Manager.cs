/*
 * Holds the fixed list of generated regions, builds them all on Run, and hands out each region's
 * lines by name. It also provides the static helpers that regions call to format aligned
 * definition lines. Run must come before TryGetBuildRegionContent, because Content is only
 * assigned inside Build.
 */
#region using

using System.Collections.Generic;
using Wizard.Plc.Build.Lines;
using Wizard.Plc.Configuration;
using Wizard.Utility;

#endregion

namespace Wizard.Plc.Build
{
    public class Manager
    {
        private readonly List<LineRegion> buildRegions;

        public Manager(Definitions definitions, Plc.Configuration.Manager configuration)
        {
            // This order is both the build order of Run and the search order of
            // TryGetBuildRegionContent.
            buildRegions = new List<LineRegion>
            {
                new Input(definitions),
                new Output(definitions),
                new MemoryBit(definitions),
                new Lines.Configuration(definitions),
                new Drive(configuration),
                new UsbInput(definitions),
                new UsbOutput(definitions)
            };
        }

        /// <summary>
        /// Numbers each line with the definition's IONumber. All lines share one column width,
        /// taken from the longest name in this list only.
        /// </summary>
        public static List<string> ConstructDefinitionLines(List<Definition> definitions, string defType)
        {
            var lines = new List<string>();
            int longestDefinitionNameLength = FindLongestDefinitionName(definitions).Length;
            foreach (Definition definition in definitions)
            {
                var constructor = new LineConstructor(definition, longestDefinitionNameLength);
                string line = constructor.ConstructDefinitionLine(defType, definition.IONumber);
                lines.Add(line);
            }
            return lines;
        }
        /// <summary>
        /// Works like ConstructDefinitionLines but numbers each line with the function's memory bit
        /// instead of the IO number.
        /// </summary>
        public static List<string> ConstructMemDefinitionLines(List<Definition> definitions, string defType)
        {
            var lines = new List<string>();
            int longestDefinitionNameLength = FindLongestDefinitionName(definitions).Length;
            foreach (Definition definition in definitions)
            {
                var constructor = new LineConstructor(definition, longestDefinitionNameLength);
                string line = constructor.ConstructDefinitionLine(defType, definition.Function.MemBit);
                lines.Add(line);
            }
            return lines;
        }

        public static string FindLongestDefinitionName(List<Definition> definitions)
        {
            var names = new List<string>();
            foreach (Definition definition in definitions)
            {
                // A definition that has a nested function is measured by the nested function's
                // name, not its own.
                if (definition.NestedPlcFunction!=null)
                {
                    names.Add(definition.NestedPlcFunction.Name);
                }
                else
                {
                     names.Add(definition.Function.Name);
                }
               
            }
            return GeneralUtils.FindLongestString(names);
        }

        public void Run()
        {
            foreach (LineRegion region in buildRegions)
            {
                region.Build();
            }
        }

        /// <summary>
        /// Appends to the caller's list rather than replacing it. Returns false and adds nothing
        /// when no region has the name; the first matching region wins.
        /// </summary>
        public bool TryGetBuildRegionContent(WizardRegion.RegionName regionName, List<string> regionContent)
        {
            foreach (LineRegion region in buildRegions)
            {
                if (region.RegionName == regionName)
                {
                    regionContent.AddRange(region.Content);
                    return true;
                }
            }
            return false;
        }
    }
}
