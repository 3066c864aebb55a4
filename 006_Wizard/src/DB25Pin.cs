/*
 * Pins are identified and ordered by ParamNumber alone, since equality, ordering and hashing all
 * use it. Two pins with different Name or PinNumber but the same ParamNumber therefore count as
 * equal in sets, dictionary keys and sorts.
 */
using System;

namespace Wizard
{
    public class DB25Pin : IEquatable<DB25Pin>, IComparable<DB25Pin>
    {
        public string Name { get; set; }

        public int ParamNumber { get; set; }
        //db25 pin number
        public int PinNumber { get; set; }

        public override bool Equals(Object obj)
        {
            if (obj == null) return false;
            DB25Pin objAsPin = obj as DB25Pin;
            // An object of another type yields false here instead of throwing.
            if (objAsPin == null) return false;
            else return Equals(objAsPin);
        }

        public bool Equals(DB25Pin other)
        {
            if (other == null) return false;
            return (this.ParamNumber.Equals(other.ParamNumber));
        }

        // Default comparer for DB25Pin type.
        public int CompareTo(DB25Pin other)
        {
            // A null value means that this object is greater.
            if (other == null)
                return 1;

            else
                return this.ParamNumber.CompareTo(other.ParamNumber);
        }

        public override string ToString()
        {
            // This returns null when Name was never set.
            return Name;
        }

        public override int GetHashCode()
        {
            // Hashing ParamNumber keeps equal pins in the same hash bucket, as Equals requires.
            return ParamNumber;
        }
    }
}
