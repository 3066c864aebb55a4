/*
 * Solves a triangle from the values the user types. The values dictionary holds both typed and
 * solved numbers. The entered list keeps the names of typed values, oldest first, and never holds
 * more than Keep of them. Every screen setter goes through Enter, which replaces one value and
 * then drops every value not in entered. Once exactly Keep values are typed, Enter calls Solve to
 * fill in the rest, then signals all six screen properties to refresh. TriangleOtherMenuViewModel
 * reuses this flow with its own Solve, a Keep of 3 and an editable AngleC.
 */
using System;
using System.Collections.Generic;
using PlasmaInterconStandalone.MessageBox;

namespace PlasmaInterconStandalone.ViewModel
{
    // Right triangle, right angle at C: legs a (opposite A) and b (opposite B), hypotenuse c. The
    // last two values typed, one of them a side, give the rest.
    public class TriangleRightMenuViewModel : MainViewModel
    {
        /// <summary>
        /// Keyed "SideA" to "AngleC". Solved values live here only until the next Enter clears
        /// them.
        /// </summary>
        protected readonly Dictionary<string, double> values = new Dictionary<string, double>();
        protected readonly List<string> entered = new List<string>();

        public TriangleRightMenuViewModel(MainViewModel context)
        {
            TakeSettings(context);
        }

        /// <summary>
        /// A missing value shows as empty text. A present value is rounded to DecimalAccuracy
        /// places for display only.
        /// </summary>
        protected string Show(string name) => values.TryGetValue(name, out double v) ? Math.Round(v, DecimalAccuracy).ToString() : "";

        // A value may be typed as a number or as "=" and a formula.
        protected void Enter(string name, string text, int keep)
        {
            entered.Remove(name);
            values.Remove(name);
            if (!string.IsNullOrWhiteSpace(text))
            {
                // Both branches yield a pair: a flag that is 1 when the text could not be read,
                // then the number.
                double[] eval = text.StartsWith("=") ? TextMathEval.Evaluate(text.Substring(1)) : new double[] { double.TryParse(text, out double v) ? 0 : 1, v };
                // Zero and negative numbers are rejected as well as unreadable text. The name
                // stays removed, so that field ends up empty.
                if (eval[0] == 1.0 || eval[1] <= 0)
                {
                    new RYOMessageBox("Invalid data entered").ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    values[name] = eval[1];
                    // Adding to the end and trimming from the front keeps the newest Keep names.
                    // For example, with Keep 2 and entered [SideA, AngleB], typing SideC leaves
                    // [AngleB, SideC].
                    entered.Add(name);
                    while (entered.Count > keep) entered.RemoveAt(0);
                }
            }
            // The keys are copied into a new list first, because removing from a Dictionary while
            // enumerating it throws.
            foreach (string key in new List<string>(values.Keys))
                if (!entered.Contains(key)) values.Remove(key);
            // With fewer than Keep typed values, nothing is solved and only the typed values show.
            if (entered.Count == keep) Solve();
            foreach (string key in new[] { "SideA", "SideB", "SideC", "AngleA", "AngleB", "AngleC" })
                OnPropertyChanged(key + "Screen");
        }

        protected static double Rad(double degrees) => Geometry.Radians(degrees);
        protected static double Deg(double radians) => Geometry.Degrees(radians);

        protected virtual void Solve()
        {
            var v = values;
            if (v.ContainsKey("AngleB") && !v.ContainsKey("AngleA")) v["AngleA"] = MathHelp.CalculateThirdAngle(90, v["AngleB"]);
            // If both typed values are angles, the return leaves the sides unsolved.
            if (v.ContainsKey("AngleA"))
            {
                double a = Rad(v["AngleA"]);
                // Example: AngleA 30 and SideA 5 give SideC = 5 / sin 30° = 10 and SideB = 5 / tan
                // 30° ≈ 8.660.
                if (v.ContainsKey("SideA")) { v["SideC"] = v["SideA"] / Math.Sin(a); v["SideB"] = v["SideA"] / Math.Tan(a); }
                else if (v.ContainsKey("SideB")) { v["SideA"] = v["SideB"] * Math.Tan(a); v["SideC"] = v["SideB"] / Math.Cos(a); }
                else if (v.ContainsKey("SideC")) { v["SideA"] = v["SideC"] * Math.Sin(a); v["SideB"] = v["SideC"] * Math.Cos(a); }
                else return;
            }
            else if (v.ContainsKey("SideC"))
            {
                // The hypotenuse plus one leg is known here, and the other leg is derived from
                // them.
                string leg = v.ContainsKey("SideA") ? "SideA" : "SideB";
                v[leg == "SideA" ? "SideB" : "SideA"] = MathHelp.CalculateThirdLength(v["SideC"], v[leg], true);
            }
            else
            {
                // This branch is reached only when both legs were typed, since no angle and no
                // hypotenuse is known.
                v["SideC"] = MathHelp.CalculateThirdLength(v["SideA"], v["SideB"], false);
            }
            // Both acute angles are recomputed from the legs, even if one was typed. Legs 3 and 4
            // give AngleA = atan2(3, 4) ≈ 36.87°.
            v["AngleA"] = Deg(Math.Atan2(v["SideA"], v["SideB"]));
            v["AngleB"] = MathHelp.CalculateThirdAngle(90, v["AngleA"]);
        }

        // How many typed values define the triangle.
        protected virtual int Keep => 2;

        public void ClearAll()
        {
            entered.Clear();
            // Because entered was emptied first, this Enter removes every value and refreshes the
            // screens. Solve is not called, since zero typed values never equals Keep.
            Enter("", "", Keep);
        }

        public string SideAScreen { get => Show("SideA"); set => Enter("SideA", value, Keep); }
        public string SideBScreen { get => Show("SideB"); set => Enter("SideB", value, Keep); }
        public string SideCScreen { get => Show("SideC"); set => Enter("SideC", value, Keep); }
        public string AngleAScreen { get => Show("AngleA"); set => Enter("AngleA", value, Keep); }
        public string AngleBScreen { get => Show("AngleB"); set => Enter("AngleB", value, Keep); }
        /// <summary>
        /// The right angle is fixed at 90 here, and anything typed into it is ignored.
        /// </summary>
        public virtual string AngleCScreen { get => "90"; set { } }
    }
}
