using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using Wizard.Resources.Strings;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace Wizard.Utility.Validation
{
    public static class IO
    {
        #region Custom Validation

        /// <summary>
        /// A folder is accepted when any file's full path contains the mill or lathe program name.
        /// Directory.GetFiles throws if the folder is missing.
        /// </summary>
        internal static bool IsValidInstallDirectory(string directory)
        {
            var files = new List<string>(Directory.GetFiles(directory));
            foreach (var file in files)
            {
                if (file.Contains(PageText.MillProgramName) || file.Contains(PageText.LatheProgramName))
                    return true;
            }
            return false;
        }

        #endregion Custom Validation
    }

    /// <summary>
    /// Range checks on typed values that clamp them to a low and high bound.
    /// </summary>
    public class Limit
    {
        #region Check limits

        /// <summary>
        /// Compare double value to high and low range and if beyond
        /// the range set to the high/low range point and set success false.
        /// </summary>
        /// <returns> Returns LimitCheckDouble </returns>
        public static LimitCheckDouble CheckRangeDouble(LimitCheckDouble rangeCheck)
        {
            //Checking if value is no more than highest posible value
            // and set to highest posible value if fails
            if (rangeCheck.storeValue > rangeCheck.highRange)
            {
                // The value is clamped to the nearest bound and marked as failed. For example, 12
                // with a range of 0 to 10 is stored as 10.
                rangeCheck.storeValue = rangeCheck.highRange;
                rangeCheck.success = false;
            }
            //Chicking if value is no less than the lowest posible value
            // and set to the lowest posible value if fails
            else if (rangeCheck.storeValue < rangeCheck.lowRange)
            {
                rangeCheck.storeValue = rangeCheck.lowRange;
                rangeCheck.success = false;
            }
            //it means the value is ok, it'sGood number
            else
            {
                rangeCheck.success = true;
            }
            return rangeCheck;
        }

        /// <summary>
        /// Parses values to check limits and sets flags and return error values
        /// </summary>
        public static bool CheckLimitValue(double high, double low, string value)
        {
            double storeValue = 0;
            // Parsing follows the current culture, so the decimal separator depends on the
            // machine's settings.
            if (double.TryParse(value, out storeValue))
            {
                Limit.LimitCheckDouble rangeCheck = new Limit.LimitCheckDouble();
                rangeCheck.lowRange = low;
                rangeCheck.highRange = high;
                rangeCheck.storeValue = storeValue;

                rangeCheck = CheckRangeDouble(rangeCheck);
                if (rangeCheck.success)
                    return true;
                else
                {
                    // The warning shows the allowed bounds, not the value the user entered.
                    string messageOutOfRange = string.Format(Messages.CheckLimit, rangeCheck.lowRange, rangeCheck.highRange); // replace {0},{1} with min/max values
                    MessageUtils.ShowWarningMessage(messageOutOfRange);
                    return false;
                }
            }
            else
            {
                MessageUtils.ShowWarningMessage(Messages.InvalidValue);

                return false;
            }
        }

        /// <summary>
        /// A struct, so CheckRangeDouble works on a copy, and the caller must use the returned
        /// value.
        /// </summary>
        public struct LimitCheckDouble
        {
            public double storeValue;
            public double highRange;
            public double lowRange;
            public bool success;
        }

        #endregion Check limits
    }

    public static class Number
    {
        /// <summary>
        /// An empty box or a leading "-" triggers the error and resets the text to "0". The extra
        /// test for "0" is already covered by the first condition.
        /// </summary>
        public static void IsTextBoxTextPositiveDouble(object sender, RoutedEventArgs e)
        {
            string textboxContent = (sender as TextBox).Text;
            // check if the string isn't empty and doesn't start with "-", or is "0"
            if ((textboxContent.Length > 0 && !textboxContent.StartsWith("-")) || textboxContent == "0")
            {
                // check if the text is a valid number
                if (Double.TryParse(textboxContent, out double x))
                    return;
            }
            MessageUtils.ShowErrorMessage(Messages.PositiveDouble);
            (sender as TextBox).Text = "0";
        }
        /// <summary>
        /// Only text starting with "-" passes, apart from "0". The "0" test is needed here because
        /// "0" has no minus sign.
        /// </summary>
        public static void IsTextBoxTextNegativeDouble(object sender, RoutedEventArgs e)
        {
            string textboxContent = (sender as TextBox).Text;
            // check if the string isn't empty and starts with "-", or is "0"
            if ((textboxContent.Length > 0 && textboxContent.StartsWith("-")) || textboxContent == "0")
            {
                // check if the text is a valid number
                if (Double.TryParse(textboxContent, out double x))
                    return;
            }
            MessageUtils.ShowErrorMessage(Messages.NegativeDouble);
            (sender as TextBox).Text = "0";
        }

        public static void ValidateTextBoxInputAsInteger(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (sender as TextBox);
            ValidateTextBoxInputAsInteger(ref textBox);
        }

        internal static void ValidateTextBoxInputAsDouble(object sender, TextCompositionEventArgs e)
        {
            // Convert.ToChar throws unless e.Text is exactly one character.
            char c = System.Convert.ToChar(e.Text);
            if (!(char.IsControl(c) || char.IsDigit(c) || (c == '.') || (c == '-')))
            {
                e.Handled = true;
            }
            if (c == '.' && (sender as TextBox).Text.IndexOf('.') > -1)
            {
                e.Handled = true;
            }
            // True when the selection contains no minus sign, so typing "-" over a selected "-" is
            // still allowed.
            bool negativeRemovedAlready = (from x in (sender as TextBox).SelectedText where x == '-' select x).Count() <= 0;
            bool negativeExists = (sender as TextBox).Text.IndexOf('-') > -1;

            if (c == '-' && (sender as TextBox).Text.Length > 0 && !((sender as TextBox).SelectedText.Length < 0) && negativeExists && negativeRemovedAlready)
            {
                e.Handled = true;
            }
        }

        internal static bool IsValidNumber(string number, out double value)
        {
            if (Double.TryParse(number, out value))
                return true;
            else
            {
                MessageUtils.ShowErrorMessage(Messages.InvalidValue);
                // -999 is returned alongside false, so callers must check the result before using
                // the value.
                value = -999;
                return false;
            }
        }

        /// <summary>
        /// Removes every character that is not a digit or control character. Text with no digits at
        /// all becomes "0" and is selected so the next key replaces it.
        /// </summary>
        internal static void ValidateTextBoxInputAsInteger(ref TextBox textBox)
        {
            int selectionStart = textBox.SelectionStart;
            string justdigits = string.Empty;
            string st = textBox.Text;
            for (int i = 0; i < st.Length; i++)
            {
                char c = st[i];
                if (char.IsDigit(c) || char.IsControl(c))
                {
                    justdigits += c.ToString();
                }
            }
            if (justdigits != string.Empty)
            {
                textBox.Text = justdigits;
                // Removing characters can shorten the text, so the caret is capped at the new
                // length.
                textBox.SelectionStart = selectionStart <= textBox.Text.Length ? selectionStart : textBox.Text.Length;
            }
            else
            {
                textBox.Text = "0";
                textBox.SelectAll();
            }
        }
    }
}
