/*
 * Defines the program's shared enums and converts some of them to and from the text shown to
 * users. The ToFriendlyString extensions turn a LeadType, Errors or GroupApplications value into a
 * label. StringToLeadType reads the same LeadType labels back, so the two lists must change
 * together to keep the round trip exact. StringToDirection does the same job for the Direction
 * names.
 */
namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Must stay a static, non-generic, top-level class so the ToFriendlyString methods below can
    /// be called as extension methods.
    /// </summary>
    public static class Constants
    {
        public enum Errors : uint         // Global enumeration
        {
            /// <summary>
            /// Only NoError has an explicit value and each later member takes the next number in
            /// order, so inserting a member shifts every value after it.
            /// </summary>
            NoError = 0,
            DXFEmptyFile,
            DXFBadXML,
        }
        public enum Direction : uint
        {
            CW,
            CCW,
        }

        public enum WasteDir : uint
        {
            Inside,
            Outside,
        }
        public enum LeadType : uint
        {
            None,
            Arc,
            TangentLine,
            PerpLine,
        }

        public enum GroupApplications : uint
        {
            FirstLast,
            DXFSVGImport,
            Frames,
            All,
        }

        public enum ArcTypes : uint
        {
            EPandR,
            CPandA,
            CPandEP,
            ThreePoint,
        }

        /// <summary>
        /// Unlike the other enums here, this one is int-backed.
        /// </summary>
        public enum SaveDiaButtonSelection : int
        {
            Save,
            DontSave,
            Cancel,
        }

        // these methods convert the enum to a string that is
        // presented to the user when a user is supposed to see them
        // if there is no specific to string method for one of the
        // enums being used call .ToString();
        public static string ToFriendlyString(this LeadType lead)
        {
            switch (lead)
            {
                case LeadType.None:
                // Default shares the None branch, so a value cast from a number outside the enum
                // still gets a label.
                default:
                    return "None";
                case LeadType.Arc:
                    return "Arc";
                case LeadType.TangentLine:
                    return "Tangent Line";
                case LeadType.PerpLine:
                    return "Perp. Line";
            }
        }
        public static string ToFriendlyString(this Errors error)
        {
            switch (error)
            {
                case Errors.NoError:
                default:
                    return "No Error";
                case Errors.DXFEmptyFile:
                    return "DXF File Is Empty";
                case Errors.DXFBadXML:
                    return "Could Not Read DXF";
            }
        }
        public static string ToFriendlyString(this GroupApplications group)
        {
            switch (group)
            {
                case GroupApplications.FirstLast:
                default:
                    return "First/Last";
                case GroupApplications.DXFSVGImport:
                    return "DXF/SVG Imports";
                case GroupApplications.Frames:
                    return "Frames";
                case GroupApplications.All:
                    return "All";
            }
        }

        // These methods convert a UI string to an enum value
        public static LeadType StringToLeadType(string lead)
        {
            switch (lead)
            {
                // Matching is exact and case-sensitive, so null or any unknown text, such as
                // "arc", falls through to LeadType.None.
                default:
                case "None":
                    return LeadType.None;
                case "Arc":
                    return LeadType.Arc;
                case "Tangent Line":
                    return LeadType.TangentLine;
                case "Perp. Line":
                    return LeadType.PerpLine;
            }
        }
        public static Direction StringToDirection(string dir)
        {
            // Only the exact text "CW" gives CW; null, "cw" or any other string gives CCW.
            if (dir == "CW") { return Direction.CW; }
            else { return Direction.CCW; }
        }
    }
}
