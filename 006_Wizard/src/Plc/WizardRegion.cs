using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Wizard.Resources.Strings;

namespace Wizard.Plc
{
    public class WizardRegion
    {
        public enum RegionName { Date, Inputs, Outputs, MemoryBits, Configuration, Drive, UsbInput, UsbOutput };

        public int ContentBegin { get; }
        public int ContentEnd { get; }
        public string Name { get; }

        public WizardRegion(RegionName name, List<string> file)
        {
            try
            {
                Name = Enum.GetName(typeof(RegionName), name);

                string definition = @"\#wizardregion " + Name;
                string endof = @"\#endregion";

                ContentBegin = FindContentStartLine(file, definition);
                // The end search starts at the first content line. A missing start or end marker
                // becomes an ArgumentOutOfRangeException naming the region, and other exceptions
                // propagate unchanged.
                ContentEnd = ContentBegin != -1 ? FindContentEndLine(file, ContentBegin, endof) : -1;

                if (ContentBegin == -1 || ContentEnd == -1)
                {
                    throw new ArgumentOutOfRangeException(Messages.MissingWizardRegion + string.Format(" {0}!", name));
                }
            }
            catch (Exception ex)
            {
                if (ex is ArgumentOutOfRangeException)
                {
                    throw new ArgumentOutOfRangeException(Messages.MissingWizardRegion + string.Format(" {0}!", name));
                }
                else
                {
                    throw;
                }
            }
        }

        public static int FindContentEndLine(List<string> file, int startline, string token)
        {
            // The token is used as a regex and may match anywhere in a line, since it is not
            // anchored.
            Regex wr = new Regex(token);
            for (int i = startline; i < file.Count; i++)
            {
                if (wr.IsMatch(file[i]))
                {
                    return (i - 1);
                }
            }
            return -1;
        }

        public static int FindContentStartLine(List<string> file, string token)
        {
            Regex wr = new Regex(token);
            for (int i = 0; i < file.Count; i++)
            {
                if (wr.IsMatch(file[i]))
                {
                    return (i + 1);
                }
            }
            return -1;
        }
    }
}
