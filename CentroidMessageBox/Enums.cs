namespace CentroidMessageBox
{
    public static class Enums
    {
        public enum MessageBoxImage
        {
            Warning,
            Question
        }

        /// <summary>
        /// ButtonN is the Nth of the labels the box was made with; a later button is Other, and
        /// closing the box without a button leaves None.
        /// </summary>
        public enum MessageBoxResult
        {
            None,
            Button1,
            Button2,
            Button3,
            Button4,
            Other
        }
    }
}
