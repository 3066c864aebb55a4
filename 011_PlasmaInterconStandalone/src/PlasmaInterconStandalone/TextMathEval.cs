/*
 * Evaluates an arithmetic expression typed as text and returns an error flag together with the
 * result. Evaluate reads the characters once, keeping one stack of numbers and one of operators.
 * PerformOp pops two numbers and one operator and pushes the result back. That happens when an
 * operator of equal or higher precedence is already waiting, at a ')' and at the end of input.
 * IsOperator, Precedence and IsDouble classify single characters, and FindEndOfDouble reads a
 * whole number and tells the loop how far to skip. A mixed number such as "1 3/4" is rebuilt on
 * the stacks as a bracketed sum.
 */
namespace PlasmaInterconStandalone
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Forms;

    internal class TextMathEval
    {
        /// <summary>
        /// Returns two elements. [0] is 1 when a character other than a digit, '.', a space, a
        /// bracket or one of the five operators was met, else 0. [1] is the value, or 0 on error.
        /// For example "2+3*4" gives [0, 14].
        /// </summary>
        public static double[] Evaluate(string equation)
         {
        double[] eval = new double[2];
        double errorFlag = 0;
        string[] equationSplit = equation.Split(' ');

        Stack<double> numbers = new Stack<double>();
        Stack<char> operators = new Stack<char>();

        char[] subString = equation.ToCharArray();
        for (int i = 0; i < subString.Length; i++)
        {

            if (subString[i] == ' ')
            {
                continue;
            }

            else if (subString[i] == '(')
            {
                operators.Push(subString[i]);
            }

            else if (subString[i] == ')')
            {
                // Applies every waiting operator back to the matching '(' and then drops that '(',
                // so a bracketed group collapses to one number.
                while (operators.Peek() != '(')
                {
                    double val = PerformOp(numbers, operators);
                    numbers.Push(val);
                }

                operators.Pop();
            }

            else if (IsOperator(subString[i]))
            {
                // A sign at the start or directly after another operator or '(' belongs to the
                // number that follows it and is applied there.
                if ((subString[i] == '-' || subString[i] == '+') && (i == 0 || IsOperator(subString[i - 1]) || subString[i - 1] == '(') && i + 1 < subString.Length && (subString[i + 1] == '.' || IsDouble(subString[i + 1])))
                {
                    continue;
                }

                // Reduction stops at a '(' because its precedence is -1. Using <= makes equal
                // operators left-associative, so "8-3-2" gives 3 and "2^3^2" gives 64.
                while (operators.Count != 0 && Precedence(subString[i]) <= Precedence(operators.Peek()))
                {
                    double val = PerformOp(numbers, operators);
                    numbers.Push(val);
                }

                operators.Push(subString[i]);
            }

            // Found a number or a decimal
            else if (subString[i] == '.' || IsDouble(subString[i]))
            {
                        // temp[0] holds the value and temp[1] the count of characters read minus
                        // one.
                        object[] temp = FindEndOfDouble(subString, i);
                        double subStrDouble = Convert.ToDouble(temp[0]);

                        // A '-' directly before the number is applied here only when it stood at
                        // the start or after an operator or '('. That is the same test that made
                        // the operator branch skip it, so "3*-2" pushes -2 and gives -6.
                        if (i > 0 && subString[i - 1] == '-' && (i == 1 || IsOperator(subString[i - 2]) || subString[i - 2] == '('))
                        {
                            subStrDouble *= -1;
                        }

                        else if (i > 0 && subString[i - 1] == '+' && (i == 1 || IsOperator(subString[i - 2]) || subString[i - 2] == '('))
                        {
                            subStrDouble = Math.Abs(subStrDouble);
                        }

                        numbers.Push(subStrDouble);
                        int start = i;
                        // Leaves i on the last character of the number, and the loop's i++ then
                        // moves past it. For "12.5+1" read from index 0, temp[1] is 3, so i
                        // becomes 3 and the '+' is read next.
                        i += Convert.ToInt32(temp[1]);

                        // Possible fraction found.  Look ahead
                        if (start > 1 && subString.Length >= (i + 2))
                        {
                            // One space found
                            if (IsDouble(subString[i]) && subString[start - 1] == ' ' && IsDouble(subString[start - 2]) && subString[i + 1] == '/' && IsDouble(subString[i + 2]))
                            {
                                // The whole part is already on the number stack and the number
                                // just pushed is the numerator. Pushing '(', '+' and '/' and then
                                // reducing back to '(' after the denominator turns "1 3/4" into 1
                                // + 3/4 = 1.75. The bracket makes neighbouring operators see one
                                // value, so "2*1 3/4" gives 3.5.
                                operators.Push('(');
                                operators.Push('+');
                                operators.Push('/');

                                // Jumps from the numerator's last digit over the '/' to the first
                                // character of the denominator.
                                i += 2;
                                temp = FindEndOfDouble(subString, i);
                                subStrDouble = Convert.ToDouble(temp[0]);

                                numbers.Push(subStrDouble);

                                while (operators.Peek() != '(')
                                {
                                    double val = PerformOp(numbers, operators);
                                    numbers.Push(val);
                                }

                                operators.Pop();
                                i += Convert.ToInt32(temp[1]);
                            }

                            // Two spaces found
                            else if (subString.Length >= (i + 4) && IsDouble(subString[i]) && subString[start - 1] == ' ' && IsDouble(subString[start - 2]) && subString[i + 1] == ' ' && subString[i + 2] == '/' && subString[i + 3] == ' ' && IsDouble(subString[i + 4]))
                            {
                                // Same rebuild as the one-space case, for input written as "1 3 /
                                // 4".
                                operators.Push('(');
                                operators.Push('+');
                                operators.Push('/');

                                // Steps over " / " to the denominator.
                                i += 4;
                                temp = FindEndOfDouble(subString, i);
                                subStrDouble = Convert.ToDouble(temp[0]);

                                numbers.Push(subStrDouble);

                                while (operators.Peek() != '(')
                                {
                                    double val = PerformOp(numbers, operators);
                                    numbers.Push(val);
                                }

                                operators.Pop();
                                i += Convert.ToInt32(temp[1]);
                            }
                        }
            }

            // Must be a letter or special character
            else
            {
                        // Any other character, letters included, ends the scan, and whatever is on
                        // the stacks is not evaluated.
                        errorFlag = 1;
                break;
            }
        }

                eval[0] = errorFlag;

                if (errorFlag == 0)
                {
                    // Applies the remaining operators from the top of the stack down, leaving the
                    // result as the last number.
                    while (operators.Count != 0)
                    {
                        double val = PerformOp(numbers, operators);
                        numbers.Push(val);
                    }

                    eval[1] = numbers.Pop();
                }

                else
                {
                    eval[1] = 0;
                }

                return eval;
            }

        // Performs the basic math operations
        public static double PerformOp(Stack<double> numbers, Stack<char> operators)
        {
            // Get variables, then remove them from the stack
            double secondVal = numbers.Pop();
            // The second operand is popped first because it was pushed last, so "7-2" computes 7 -
            // 2 and not 2 - 7.
            double firstVal = numbers.Pop();

            char op = operators.Pop();

            switch (op)
            {
                case '+':
                    return firstVal + secondVal;

                case '-':
                    return firstVal - secondVal;

                case '*':
                    return firstVal * secondVal;

                case '/':
                    // A zero divisor shows the message and leaves through the break, so -1 is
                    // returned and Evaluate pushes it as the quotient.
                    if (secondVal == 0)
                    {
                        ShowDivideByZero();
                    }

                    else
                    {
                        return firstVal / secondVal;
                    }
                    break;

                case '^':
                    return Math.Pow(firstVal, secondVal);

                case ',':
                    break;

                case '.':
                    break;

            }

            // Reached for a zero divisor, for ',' and '.', and for any character the switch does
            // not list.
            return -1;

            // The message boxes sit in a local function so this method loads without WPF.
            void ShowDivideByZero()
            {
                // Two boxes are shown one after the other: the RYOMessageBox through ShowDialog,
                // then a Windows Forms message box.
                var myMessageBox = new MessageBox.RYOMessageBox("Cannot divide by 0.", (int)MessageBox.MsgVals.ShowOk);
                myMessageBox.ShowDialog();
                System.Windows.Forms.MessageBox.Show("Cannot divide by 0.");
            }
        }

        // isOp
        public static bool IsOperator(char c)
        {
            // '(' and ')' are not operators here; Evaluate handles them in branches of their own.
            return (c == '+') || (c == '-') || (c == '/') || (c == '*') || (c == '^');
        }

        // Checks for a double
        public static bool IsDouble(char val)
        {
            double test;

            // Parses one character at a time, so this acts as a test for a single digit.
            if (!Double.TryParse(val.ToString(), out test))
            {
                return false;
            }

            return true;
        }


        // Returns the precedence of an operator
        public static int Precedence(char op)
        {
            // Anything else, '(' included, gets -1. That is below every real operator, which stops
            // the reduction loops in Evaluate at a '('.
            if (op == '+' || op == '-')
                return 1;
            if (op == '*' || op == '/')
                return 2;
            if (op == '^')
                return 3;
            return -1;
        }
        #region Helper functions
        /// <summary>
        /// Collects characters from i up to the next character that is not a digit, '.' or ','. It returns [value,
        /// characters read - 1].
        /// </summary>
        public static object[] FindEndOfDouble(char[] subString, int i)
        {
            object[] returnArray = new object[2];

            int j = i;
            string subStringDouble = "";

            // Callers start here on a digit or '.', so at least one character is collected.
            while (j < subString.Length)
            {
                // Not sure this is the best way to do this.  Feels kind of hacky.
                if (subString[j] == '(' || subString[j] == ')' || subString[j] == ' ' || IsOperator(subString[j]) || (subString[j] != '.' && subString[j] != ',' && !IsDouble(subString[j])))
                {
                    break;
                }

                subStringDouble += subString[j];
                j++;
            }

            // Turns i into the count read minus one. Starting at index 4 over "2.5)", j stops at 7
            // and the result is 2.
            i = j - i - 1;

            returnArray[0] = Convert.ToDouble(subStringDouble.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
            returnArray[1] = i;

            return returnArray;
        }
        #endregion Helper functions
    }
}
