/*
 * Formats one PLC definition line as name, four spaces, padding up to the longest name in the
 * batch, then the type and number. For example, a name of length 3 with a longest of 10 gets 4 + 7
 * spaces, so "IS INP" and 3 form "IS INP3" starting at column 14.
 */
using System.Text;

namespace Wizard.Plc.Build
{
    internal class LineConstructor
    {
        private readonly Definition definition;
        private const int SpacesBetweenNameAndDefinition = 4;
        /// <summary>
        /// Static, so each construction overwrites it for every instance; build the line right
        /// after constructing, as Build.Manager does.
        /// </summary>
        private static int longestName;

        public LineConstructor(Definition definition, int longestDefinitionName)
        {
            this.definition = definition;
            longestName = longestDefinitionName;
        }

        public string ConstructDefinitionLine(string defType, int number)
        {
            var nameAndSpaces = new StringBuilder(definition.Function.Name);
            AddSpaces(nameAndSpaces);
            AddExtraSpaces(nameAndSpaces, longestName - definition.Function.Name.Length);

            nameAndSpaces.Append(defType + number);

            return nameAndSpaces.ToString();
        }

        private void AddExtraSpaces(StringBuilder stringBuilder, int numSpaces)
        {
            // A name longer than the stated longest gives a negative count and adds no padding.
            if (numSpaces > 0)
            {
                for (int i = 0; i < numSpaces; i++)
                {
                    stringBuilder.Append(' ');
                }
            }
        }

        private void AddSpaces(StringBuilder stringBuilder)
        {
            for (int i = 0; i < SpacesBetweenNameAndDefinition; i++)
            {
                stringBuilder.Append(' ');
            }
        }
    }
}
