using System.ComponentModel;

namespace SystemVariableViewer
{
    /*
     * One row of the viewer: a system variable number, its latest value and the user's description.
     * Raises PropertyChanged so the 500 ms refresh shows in the DataGrid.
     */
    public class SystemVariable : INotifyPropertyChanged
    {
        private double returnVar;
        private string strVar;
        private string varDescription = "";

        public event PropertyChangedEventHandler PropertyChanged;

        public int InputVar { get; set; }

        /* String system variables are 300 to 400, read with the string overload of GetSystemVariable */
        public bool IsStringVar
        {
            get { return InputVar >= 300 && InputVar <= 400; }
        }

        public double ReturnVar
        {
            get { return returnVar; }
            set { returnVar = value; OnPropertyChanged(nameof(ReturnVar)); }
        }

        public string StrVar
        {
            get { return strVar; }
            set { strVar = value; OnPropertyChanged(nameof(StrVar)); }
        }

        public string VarDescription
        {
            get { return varDescription; }
            set { varDescription = value; OnPropertyChanged(nameof(VarDescription)); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
