#region Using Directives

using Wizard.Resources.Strings;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

#endregion

namespace Wizard.Utility.Validation
{
    /// <summary>
    ///     Validation Methods
    /// </summary>
    public static class IO
    {
        #region Methods

        /// <summary>
        /// Determines if the directory given is a valid install directory.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <returns></returns>
        internal static bool IsValidInstallDirectory(string directory)
        {
            // GetFiles returns full paths and throws if the directory does not exist. Contains is
            // case-sensitive and also matches the directory part of a path.
            var filesInInstallFolder = new List<string>(Directory.GetFiles(directory));

            foreach (var file in filesInInstallFolder)
            {
                if (file.Contains(PageText.MillProgramName) || file.Contains(PageText.LatheProgramName))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }

    /// <summary>
    ///     Checks to make sure that a variable is within the limits predefined.
    /// </summary>
    public class Limit
    {
        #region Public Methods

        /// <summary>
        /// Checks the range given a high, low and value, clamps it in bewteen.
        /// </summary>
        /// <param name="rangeCheck">The range check.</param>
        /// <returns>Check range and value</returns>
        public static LimitCheckDouble CheckRangeDouble(LimitCheckDouble rangeCheck)
        {
            // The struct is passed by value, so the caller sees the clamped value and success flag
            // only in the returned copy. For example, low 0, high 10 and value 12 give storeValue
            // 10 and success false. A NaN value fails both comparisons and counts as success.
            if (rangeCheck.storeValue > rangeCheck.highRange)
            {
                rangeCheck.storeValue = rangeCheck.highRange;
                rangeCheck.success = false;
            }
            else if (rangeCheck.storeValue < rangeCheck.lowRange)
            {
                rangeCheck.storeValue = rangeCheck.lowRange;
                rangeCheck.success = false;
            }
            else
            {
                rangeCheck.success = true;
            }

            return rangeCheck;
        }

        public static bool CheckLimitValue(
            double high, double low, string value, bool showErrorMessage = true, bool pwmMessage = false)
        {
            var rangeCheck = new LimitCheckDouble { lowRange = low, highRange = high };

            return CheckLimitValue(rangeCheck, value, showErrorMessage, pwmMessage);
        }

        public static bool CheckLimitValue(
            LimitCheckDouble limit, string value, bool showErrorMessage = true, bool pwmMessage = false)
        {
            var message = pwmMessage ? Messages.CheckPWMLimit : Messages.CheckLimit;

            double valueToCheck;

            // Parsing uses the current culture. An unparsable value always shows a warning, even
            // when showErrorMessage is false.
            if (!double.TryParse(value, out valueToCheck))
            {
                MessageUtils.ShowWarningMessage(Messages.InvalidValue);

                return false;
            }

            limit.storeValue = valueToCheck;
            // The clamped value is discarded; only success decides the result.
            limit = CheckRangeDouble(limit);

            if (limit.success)
            {
                return true;
            }

            if (showErrorMessage)
            {
                MessageUtils.ShowWarningMessage(string.Format(message, limit.lowRange, limit.highRange));

                return false;
            }
            return false;

        }

        #endregion

        #region Structs

        public struct LimitCheckDouble
        {
            #region Fields

            public double storeValue;

            public double highRange;

            public double lowRange;

            public bool success;

            #endregion
        }

        #endregion
    }

    /// <summary>
    ///     Validates to ensure that the entry is a valid number. 
    ///     Do not use these methods for XAML input. *Not Tested*
    /// </summary>
    public static class Number
    {
        #region Methods

        /// <summary>
        /// sender must be a TextBox. Only text that int.TryParse reads as 0 or 1 passes, so " 1" or
        /// "01" are accepted too. Anything else shows an error and resets the box to "0".
        /// </summary>
        public static void IsTextBoxTextBit(object sender, RoutedEventArgs e)
        {
            string result = ((TextBox)sender).Text;
            int resultValue;

            if (result.Length > 0 && int.TryParse(result, out resultValue))
            {
                if (resultValue == 0 || resultValue == 1)
                {
                    return;
                }
            }

          
            MessageUtils.ShowErrorMessage(Messages.BitMessage);
            ((TextBox)sender).Text = "0";
        }

        public static void IsTextBoxTextDouble(object sender, RoutedEventArgs e)
        {
            string result = ((TextBox)sender).Text;
            double resultValue;

            if (result.Length > 0 && double.TryParse(result, out resultValue))
            {
                return;
            }

            MessageUtils.ShowErrorMessage(Messages.DoubleMessage);
            ((TextBox)sender).Text = "0";
        }

        public static void IsTextBoxTextPositiveDouble(object sender, RoutedEventArgs e)
        {
            string result = ((TextBox)sender).Text;

            // A leading minus is rejected, so "-0" fails. Other text must still parse as a double.
            if ((result.Length > 0 && !result.StartsWith("-")) || result == "0")
            {
                double resultValue;

                if (double.TryParse(result, out resultValue))
                {
                    return;
                }
            }

            MessageUtils.ShowErrorMessage(Messages.PositiveDouble);
            ((TextBox)sender).Text = "0";
        }

        public static void IsTextBoxTextNegativeDouble(object sender, RoutedEventArgs e)
        {
            string result = ((TextBox)sender).Text;

            // Only text that starts with a minus, or is exactly "0", is accepted, so "5" fails.
            if ((result.Length > 0 && result.StartsWith("-")) || result == "0")
            {
                double resultValue;

                if (double.TryParse(result, out resultValue))
                {
                    return;
                }
            }


            MessageUtils.ShowErrorMessage(Messages.NegativeDouble);
            ((TextBox)sender).Text = "0";
        }

        public static void IsTextBoxTextInteger(object sender, RoutedEventArgs e)
        {
            string result = ((TextBox)sender).Text;

            // Only non-negative integers within int range pass.
            if ((result.Length > 0 && !result.StartsWith("-")) || result == "0")
            {
                int resultValue;

                if (int.TryParse(result, out resultValue))
                {
                    return;
                }
            }

            MessageUtils.ShowErrorMessage(Messages.IsInterger);
            ((TextBox)sender).Text = "0";
        }

        public static void IsTextBoxTextAxisNumber(object sender, RoutedEventArgs e)
        {
            string result = ((TextBox)sender).Text;

            // The value must be between 1 and Constants.NumAxes. On failure the box is reset to
            // "1", not "0".
            if ((result.Length > 0 && !result.StartsWith("-")) || result == "1")
            {
                int resultValue;

                if (int.TryParse(result, out resultValue))
                {
                    int axis = System.Convert.ToInt32(result);
                    if (axis >= 1 && axis <= Constants.NumAxes)
                    {
                        return;
                    }
                }
            }

            MessageUtils.ShowErrorMessage(Messages.IsAxisNumber);
            ((TextBox)sender).Text = "1";
        }

        /// <summary>
        /// Validates text box input as an integer. *Extension*
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ValidateTextBoxInputAsInteger(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            ValidateTextBoxInputAsInteger(ref textBox);
        }

        internal static void ValidateTextBoxInputAsDouble(object sender, TextCompositionEventArgs e)
        {
            // Convert.ToChar throws unless e.Text is exactly one character.
            char txtChar = System.Convert.ToChar(e.Text); // grab the first character entered by keyboard.

            //if user enters any character which is not - + . and numbers
            if (!char.IsControl(txtChar) && !char.IsDigit(txtChar) && (txtChar != '.' && txtChar != '-'))
            {
                e.Handled = true; // then skip it.
            }

            //if user enters decimal point and if there already a decimal point present then skip it.
            if (txtChar == '.' && ((TextBox)sender).Text.IndexOf('.') > -1)
            {
                e.Handled = true;
            }

            //if user enters negative and there is already a negative or numbers present then skip it. also not allow user to replace text.
            bool hasNegativeInSelectedText =
                ((TextBox)sender).SelectedText.Where(x => x == '-').Count() > 0 ? true : false;
            // A minus is refused when the text already has one outside the selection, so typing
            // over a selected minus is still allowed.
            bool textHasNegative = ((TextBox)sender).Text.IndexOf('-') > -1;
            if ((txtChar == '-' && ((TextBox)sender).Text.Length > 0 && ((TextBox)sender).SelectedText.Length >= 0) &&
                (textHasNegative && !hasNegativeInSelectedText))
            {
                e.Handled = true;
            }
        }

        internal static bool IsValidNumber(string number, out double value)
        {
            if (double.TryParse(number, out value))
            {
                return true;
            }
            else
            {
                MessageUtils.ShowErrorMessage(Messages.InvalidValue);
                // On failure, -999 is only a placeholder, so callers must test the return value
                // rather than value.
                value = -999;
                return false;
            }
        }

        /// <summary>
        ///     Keeps only the digits of the text box text, so that it holds an integer.
        /// </summary>
        /// <param name="textBox">The text box.</param>
        internal static void ValidateTextBoxInputAsInteger(ref TextBox textBox)
        {
            // Keeps digits and control characters, so signs and decimal points are removed and the
            // result is never negative. The caret stays at its old index, capped at the new text
            // length.
            int index = textBox.SelectionStart;
            string onlyNumbers = string.Empty;
            string userInput = textBox.Text;

            for (int i = 0; i < userInput.Length; i++)
            {
                if (char.IsDigit(userInput[i]) || char.IsControl(userInput[i]))
                {
                    onlyNumbers += userInput[i];
                }
            }

            if (onlyNumbers != string.Empty)
            {
                textBox.Text = onlyNumbers;
                textBox.SelectionStart = index <= textBox.Text.Length ? index : textBox.Text.Length;
            }
            else
            {
                // An empty result becomes "0", and it is selected so the next keystroke replaces
                // it.
                textBox.Text = "0";
                textBox.SelectAll();
            }
        }

        /// <summary>
        ///     Checks the text box to see if it is a valid integer or double
        ///     *Extension*
        /// </summary>
        /// <param name="textBox">The text box.</param>
        /// <returns>True/False</returns>
        public static bool IsTextBoxInputValid(TextBox textBox)
        {
            double parsedValue;
            // Parsing uses the current culture. Failure shows a MessageBox directly rather than
            // going through MessageUtils.
            if (double.TryParse(textBox.Text, out parsedValue))
            {
                return true;
            }

            int parsedValueInt;
            if (int.TryParse(textBox.Text, out parsedValueInt))
            {
                return true;
            }

            MessageBox.Show(Messages.InvalidValue, Messages.MessageboxTitle);

            return false;
        }

        #endregion
    }


}
