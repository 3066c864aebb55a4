/*
 * Builds one padded definition line from a function name, a prefix and a number. The prefix is
 * aligned into a column whose width comes from the longest name in the batch. Manager creates one
 * instance per definition.
 */
#region using

using System.Text;

#endregion

namespace Wizard.Plc.Build
{
    class LineConstructor
    {
        private readonly Definition definition;
        /// <summary>
        /// This field is static, so each constructor call overwrites the single width that every
        /// instance then reads.
        /// </summary>
        private static int longestName;

        private const int SpacesBetweenNameAndDefinition = 4;

        public LineConstructor(Definition definition, int longestDefinitionName)
        {
            this.definition = definition;
            longestName = longestDefinitionName;
        }

        /// <summary>
        /// Pads the name with four spaces, plus the gap to the longest name. For example, a
        /// 5-character name with longest 12 gets 4 + 7 spaces, so defType plus number starts at
        /// column 16, as in "...IS SV_PC_EXT_USB_PANEL_INP_3".
        /// </summary>
        public string ConstructDefinitionLine(string defType, int number)
        {
            var stringBuilder = new StringBuilder(definition.Function.Name);
            AddSpaces(stringBuilder);
            AddExtraSpaces(stringBuilder, longestName - definition.Function.Name.Length);
            stringBuilder.Append(defType + number);
            return stringBuilder.ToString();
        }

        private void AddExtraSpaces(StringBuilder stringBuilder, int numSpaces)
        {
            // A name longer than the recorded longest gives a negative count, and then no extra
            // spaces are added.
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
