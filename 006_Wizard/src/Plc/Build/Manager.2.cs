/*
 * Coordinates PLC text generation. The constructor creates five region builders over the shared
 * definitions and configuration. Run has each of them fill its Content, and
 * TryGetBuildRegionContent appends the lines of the first region with a matching name to the
 * caller's list. The static helpers turn a list of definitions into aligned lines, padding every
 * name to the longest name in that list. The number comes from the I/O number or the memory bit.
 */
using System.Collections.Generic;
using Wizard.Plc.Build.Lines;
using Wizard.Utility;

namespace Wizard.Plc.Build
{
    public class Manager
    {
        /// <summary>
        /// Fixed order of construction, which is also the order Run builds in; lookups return the
        /// first region with a matching name.
        /// </summary>
        private readonly List<LineRegion> buildRegions;

        public Manager(Definitions definitions, Wizard.Plc.Configuration.Manager configuration)
        {
            buildRegions = new List<LineRegion>
            {
                new Input(definitions),
                new Output(definitions),
                new MemoryBit(definitions),
                new Lines.Configuration(definitions),
                new Drive(configuration)
            };
        }

        public static List<string> ConstructDefinitionLines(List<Definition> definitions, string defType)
        {
            var lines = new List<string>();
            // Computed once per list so every line in one region puts its type at the same column.
            var longestDefinitionName = FindLongestDefinitionName(definitions).Length;
            foreach (var definition in definitions)
            {
                var lineConstructor = new LineConstructor(definition, longestDefinitionName);
                var definitionLine = lineConstructor.ConstructDefinitionLine(defType, definition.IONumber);
                lines.Add(definitionLine);
            }
            return lines;
        }

        public static List<string> ConstructMemDefinitionLines(List<Definition> definitions, string defType)
        {
            var lines = new List<string>();
            var longestDefinitionName = FindLongestDefinitionName(definitions).Length;
            foreach (var definition in definitions)
            {
                var lineConstructor = new LineConstructor(definition, longestDefinitionName);
                // Same as ConstructDefinitionLines except that the number is the function's memory
                // bit instead of the I/O number.
                var definitionLine = lineConstructor.ConstructDefinitionLine(defType, definition.Function.MemBit);
                lines.Add(definitionLine);
            }
            return lines;
        }

        public static string FindLongestDefinitionName(List<Definition> definitions)
        {
            List<string> names = new List<string>();
            foreach (var definition in definitions)
            {
                names.Add(definition.Function.Name);
            }
            return GeneralUtils.FindLongestString(names);
        }

        public void Run()
        {
            foreach (var region in buildRegions)
            {
                region.Build();
            }
        }

        /// <summary>
        /// Appends to regionContent rather than replacing it. Run must have been called first,
        /// otherwise Content is null and AddRange throws ArgumentNullException. Returns false with
        /// the list untouched when no region has that name.
        /// </summary>
        public bool TryGetBuildRegionContent(WizardRegion.RegionName regionName, List<string> regionContent)
        {
            foreach (var region in buildRegions)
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
