namespace SystemVariableViewer
{
    /*
     * Saves the keywords descriptions inputted by the User in the the Description Column, for future use if the
     * same system variable is viewed again.
     */
    public class Description
    {
        /// <summary>
        /// XmlSerializer skips these private properties. The saved file holds only the public
        /// UserVar and DescriptionContent, which need both a getter and a setter to round-trip.
        /// </summary>
        private int userVar { get; set; }

        private string descriptionContent { get; set; }

        /* Variable number that will display current description */
        public int UserVar
        {
            get
            {
                return userVar;
            }
            set
            {
                userVar = value;
            }
        }

        /* Current description text that will be displayed */
        public string DescriptionContent
        {
            get
            {
                return descriptionContent;
            }
            set
            {
                descriptionContent = value;
            }
        }
    }
}
