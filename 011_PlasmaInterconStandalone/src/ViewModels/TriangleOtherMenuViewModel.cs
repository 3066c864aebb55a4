using System;

namespace PlasmaInterconStandalone.ViewModel
{
    // Any triangle: sides a, b, c opposite angles A, B, C. The last three values typed, at least
    // one of them a side, give the rest (three sides, two sides and an angle, or a side and two
    // angles). With two sides and an angle not between them, the acute solution is given.
    public class TriangleOtherMenuViewModel : TriangleRightMenuViewModel
    {
        public TriangleOtherMenuViewModel(MainViewModel context) : base(context)
        {
        }

        static readonly string[] sides = { "SideA", "SideB", "SideC" };
        static readonly string[] angles = { "AngleA", "AngleB", "AngleC" };

        protected override void Solve()
        {
            var v = values;
            int knownAngles = Array.FindAll(angles, v.ContainsKey).Length;
            if (knownAngles == 3 || knownAngles == 0 && Array.FindAll(sides, v.ContainsKey).Length < 3)
            {
                return;
            }
            if (knownAngles == 2)
            {
                string missing = Array.Find(angles, a => !v.ContainsKey(a));
                string[] other = Array.FindAll(angles, a => a != missing);
                v[missing] = MathHelp.CalculateThirdAngle(v[other[0]], v[other[1]]);
            }
            for (int pass = 0; pass < 3; pass++)
            {
                for (int i = 0; i < 3; i++)
                {
                    string s = sides[i], a = angles[i], s1 = sides[(i + 1) % 3], s2 = sides[(i + 2) % 3];
                    // Law of cosines: an angle from three sides, or a side from the two beside its angle.
                    if (!v.ContainsKey(a) && v.ContainsKey(s) && v.ContainsKey(s1) && v.ContainsKey(s2))
                        v[a] = Deg(Math.Acos(Math.Max(-1, Math.Min(1, (v[s1] * v[s1] + v[s2] * v[s2] - v[s] * v[s]) / (2 * v[s1] * v[s2])))));
                    if (!v.ContainsKey(s) && v.ContainsKey(a) && v.ContainsKey(s1) && v.ContainsKey(s2))
                        v[s] = Math.Sqrt(v[s1] * v[s1] + v[s2] * v[s2] - 2 * v[s1] * v[s2] * Math.Cos(Rad(v[a])));
                }
                // Law of sines from any side with its angle.
                int pair = Array.FindIndex(sides, s => v.ContainsKey(s) && v.ContainsKey(angles[Array.IndexOf(sides, s)]));
                if (pair >= 0)
                {
                    double ratio = v[sides[pair]] / Math.Sin(Rad(v[angles[pair]]));
                    for (int i = 0; i < 3; i++)
                    {
                        if (!v.ContainsKey(sides[i]) && v.ContainsKey(angles[i])) v[sides[i]] = ratio * Math.Sin(Rad(v[angles[i]]));
                        else if (!v.ContainsKey(angles[i]) && v.ContainsKey(sides[i])) v[angles[i]] = Deg(Math.Asin(Math.Min(1, v[sides[i]] / ratio)));
                    }
                }
                if (Array.FindAll(angles, v.ContainsKey).Length == 2)
                {
                    string missing = Array.Find(angles, a => !v.ContainsKey(a));
                    string[] other = Array.FindAll(angles, a => a != missing);
                    v[missing] = MathHelp.CalculateThirdAngle(v[other[0]], v[other[1]]);
                }
            }
        }

        protected override int Keep => 3;

        public override string AngleCScreen { get => Show("AngleC"); set => Enter("AngleC", value, Keep); }
    }
}
