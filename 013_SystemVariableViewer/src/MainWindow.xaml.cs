using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MivoLor;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Input;

namespace SystemVariableViewer
{
    /*
     *  
     *  This tool allows the User to view system variable values and allows the
     *  user to leave a description about the system variables used. The user will
     *  also have the ability to save and load an XML file containing a list of 
     *  up to 100 system variables that the user wants to view.
    */
    public partial class MainWindow : Window
    {
        /* Observable collection of up to 100 system variables */
        public ObservableCollection<SystemVariable> VarList { get; set; }

        /* Dictionary containing the descriptions, keyed by variable number */
        public SortedDictionary<int, string> descriptionDictionary;

        /* Timer that gets values of system variables every 500 ms */
        private DispatcherTimer timer;
        private CNCPipe cnc12_pipe;

        /* Defines the current default filename that will be used to save the user's current Description column*/
        private const string descriptionFileName = "system_variable_viewer_descriptions.xml";
        public MainWindow()
        {
            InitializeComponent();
            VarList = new ObservableCollection<SystemVariable>();
            // VarList must already exist because LoadDescriptions walks it. It is still empty
            // here, so the dictionary created on the next line is not touched yet. This call also
            // writes an empty description file if none exists.
            LoadDescriptions();
            descriptionDictionary = new SortedDictionary<int, string>();
            // This needs the dictionary created above, since it fills it with Add. A file that
            // lists the same variable number twice makes Add throw here.
            PopulateDictionary();

            /* Checks instance of the API actually functions. Otherwise, program won't run. */
            string message = "API is not connected. Would you like to retry connection?";
            string caption = "API connection error!";
            MessageBoxButton button = MessageBoxButton.YesNo;
            cnc12_pipe = new CNCPipe();
            // This repeats until a pipe reports it is constructed. Choosing No ends the process
            // with exit code 0 before the window shows.
            while (!cnc12_pipe.IsConstructed())
            {
                switch (MessageBox.Show(message, caption, button))
                {
                    case MessageBoxResult.Yes:
                        cnc12_pipe = new CNCPipe();
                        break;
                    case MessageBoxResult.No:
                        Environment.Exit(0);
                        break;
                }
            }
            // The grid binds to VarList through this DataContext. VarList raises no change notice,
            // so it must be assigned before this line and not replaced afterwards.
            this.DataContext = this;
            // DispatcherTimer raises Tick on the UI thread, so the API reads and row updates run
            // there and hold up the window while they take.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(500); // 500 milliseconds delay
            timer.Tick += Timer_Tick;
            timer.Start();
            // Descriptions are written to disk only through this handler, when the window closes.
            Closing += SaveDescriptions_Closing;
        }

        /*
         * Updates the VarList observable collection to display the current value of user input system variable.
         *
         * The timer method that occurs and will update the VarList observable collection every 500 ms.
         * If the user input variable is a string, then it will call the GetStringValue method. Otherwise,
         * the user input value is numeric and it will call the GetReturnOutValue method.
         */
        private void Timer_Tick(object sender, EventArgs e)
        {
            for (int i = 0; i < VarList.Count; i++)
            {
                // Each row refreshes only one of its two value columns, chosen by IsStringVar. The
                // other column keeps its last content.
                if (!VarList[i].IsStringVar) //If it isn't a string variable
                {
                    VarList[i].ReturnVar = GetReturnOutValue(VarList[i].InputVar);
                }
                else
                {
                    VarList[i].StrVar = GetStringValue(VarList[i].InputVar);
                }
            }
        }

        /*
         * Responsible to validate and add the user input to the DataGrid column Variable number,
         * and add its value to the return value or string value. The variable must adhere to the following requirements.
         * 
         * If the string is not a valid number, it will give the user an error. This will also happen if the variable is
         * out of bounds, as well as already existing in the VarList observable collection.
         * 
         * It will also add its description text if the program finds a variable number in the dictionary.
         */ 
        private void AddVariable()
        {
            string input_var = userVarInput.Text;
            // The limit is 100 rows, and LoadButton_Click enforces the same limit on files.
            if(VarList.Count == 100) //Checks if VarList is full.
            {
                MessageBox.Show("The maximum number of accepted variables is 100.");
                userVarInput.Text = string.Empty;
                return;
            }
            int userValue;
            
                // Empty or non-numeric text throws FormatException, and a value outside the int
                // range throws OverflowException. Both clear the box and leave the list unchanged.
                try
                {
                    userValue = int.Parse(input_var);
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                    MessageBox.Show("Invalid number. Please enter a valid number.");
                    userVarInput.Text = string.Empty;
                    return;
                }
                // Accepted numbers are those the control serves: 1 to 31999 (300 to 400 as strings)
                // and 100000 to 150000.
                if (userValue < 1 || (userValue > 31999 && userValue < 100000) || userValue > 150000) //Checks if userValue is inputted correctly as a valid user system variable.
                {
                    MessageBox.Show("Invalid number. Please enter a valid number");
                    userVarInput.Text = string.Empty;
                    return;
                }
                // Each variable number may appear only once in VarList.
                for(int i = 0; i < VarList.Count; i++) //Checks to see if this variable number already exists in the observable collection.
                {
                    if( userValue == VarList[i].InputVar)
                    {
                         MessageBox.Show("This number is already in the list.");
                         userVarInput.Text = string.Empty;
                         return;
                    }
                }
                // The value is read now so the new row shows data before the next tick.
                var sysVar = new SystemVariable { InputVar = userValue };
                if (!sysVar.IsStringVar)
                {
                    sysVar.ReturnVar = GetReturnOutValue(sysVar.InputVar);
                }
                else
                {
                    sysVar.StrVar = GetStringValue(sysVar.InputVar);
                }
                // This restores the note remembered for this number from earlier removals or
                // sessions.
                if( descriptionDictionary.TryGetValue(userValue, out string description) ) //If the variable exists in the dict, get its last description
                {
                    sysVar.VarDescription = description;
                }
                VarList.Add(sysVar);
                userVarInput.Text = string.Empty;
        }
        private void AddVarButton_Click(object sender, RoutedEventArgs e)
        {
            AddVariable();
        }

        //Removes the current row, and saves the description if it has one. 
        private void RemoveVarButton_Click(object sender, RoutedEventArgs e)
        {
            if(OutputListView.SelectedIndex != -1)
            {
                // The edited description lives only in the row, so it is copied into the
                // dictionary before the row is removed.
                SaveNewDescriptionToDictionary(VarList[OutputListView.SelectedIndex]);
                VarList.RemoveAt(OutputListView.SelectedIndex);
            }
        }

        private void ClearAllButton_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < VarList.Count; i++) //Saves description in dictionary
            {
                SaveNewDescriptionToDictionary(VarList[i]);
            }
            VarList.Clear();
        }

        //Imports an XML file containing a list inputted by the user.
        private void LoadButton_Click(object sender, RoutedEventArgs e)
        {
            List<int> inputIntList = new List<int>();
            OpenFileDialog dialog = new OpenFileDialog(); //Create open file dialog object
            dialog.Filter = "XML Files|*.xml"; //Define file types to load. In this case, only allow for xml.
            if (dialog.ShowDialog() == true) //Once user pushes ok button
            {
                string filename = dialog.FileName;
                // This reads the same List<int> format that SaveButton_Click writes.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<int>));
                try
                {
                    using (StreamReader reader = new StreamReader(filename))
                    {
                        inputIntList = (List<int>)xmlSerializer.Deserialize(reader);
                    }
                }
                catch(InvalidOperationException) //System throws this error if the file is not the correct format
                {
                    MessageBox.Show("Cannot import, this file is not a valid format.");
                    return;
                }
                if (inputIntList.Count > 100) 
                {
                    MessageBox.Show("Cannot import. This viewer only allows up to 100 variables.");
                    return;
                }
                // The list is cleared only after the file has deserialized and passed the size
                // check, so a rejected file leaves the current rows in place.
                for (int i = 0; i < VarList.Count; i++) //Saves description in dictionary
                {
                    SaveNewDescriptionToDictionary(VarList[i]);
                }
                VarList.Clear(); //Clears previous input
                for (int i = 0; i < inputIntList.Count; i++)
                {
                    var systemVar = new SystemVariable { InputVar = inputIntList[i] };
                    if (!systemVar.IsStringVar)
                    {
                        systemVar.ReturnVar = GetReturnOutValue(systemVar.InputVar);
                    }
                    else
                    {
                        systemVar.StrVar = GetStringValue(systemVar.InputVar);
                    }
                    if (descriptionDictionary.TryGetValue(inputIntList[i], out string description))
                    {
                        systemVar.VarDescription = description;
                    }
                    VarList.Add(systemVar);
                }
            }
        }

        //Save Button. Saves the input as an XML file.
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Only variable numbers are saved; values and descriptions are not part of this file.
            List<int> intList = new List<int>();
            for (int i = 0; i < VarList.Count; i++)
            {
                intList.Add(VarList[i].InputVar);
            }
            SaveFileDialog dialog = new SaveFileDialog(); //Create save file dialog object
            dialog.DefaultExt = ".xml"; //Define default extension as xml
            dialog.Filter = "XML File|*.xml"; //Define file type
            dialog.Title = "Save file"; //Define title 
            // The dialog result is not checked. A cancelled dialog leaves FileName empty, which
            // the next test catches.
            dialog.ShowDialog();
            if (dialog.FileName != "")
            {
                string filename = dialog.FileName;
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<int>));

                using (StreamWriter writer = new StreamWriter(filename))
                {
                    xmlSerializer.Serialize(writer, intList);
                }
            }
        }
        /*
         *  Uses the API GetSystemVariable method to get the numeric value of the system variable. 
         *  This is used for non-string system variables.
         */
        private double GetReturnOutValue(int sysVariable)
        {
            // The type of the out parameter selects the numeric overload of GetSystemVariable.
            cnc12_pipe.job.GetSystemVariable(sysVariable, out double returnValueOut);
            return returnValueOut;
        }

        /*
         * Similarly, the GetStringValue method is used to call the API GetSystemVariable method to get the 
         * string value of the system variable. This is used for each time the inputted value is a string variable.
         */
        private string GetStringValue(int sysVariable)
        {
            // Here the string out parameter selects the string overload.
            cnc12_pipe.job.GetSystemVariable(sysVariable, out string returnValueOut);
            return returnValueOut;
        }

        /*
         * First loads the inputted file from the LoadDescriptions method.
         * It then adds the inputted range from the loaded file into the 
         * dictionary.
         */
        private void PopulateDictionary()
        {
            List<Description> descriptions = new List<Description>();
            // This reads the description file that sits beside the executable.
            descriptions = LoadDescriptions();
            for(int i = 0; i < descriptions.Count; i++)
            {
                descriptionDictionary.Add(descriptions[i].UserVar, descriptions[i].DescriptionContent);
            }
        }

        /*
         * Loads an XML file retrieved from either the default file name if it exists, or adds a file with the same name.
         * This allowed user to save the current dictionary.
         */
        private List<Description> LoadDescriptions()
        {
            // Descriptions typed in visible rows are copied into the dictionary first. When
            // VarList is non-empty, this needs descriptionDictionary to exist.
            for(int i = 0; i < VarList.Count; i++) //Saves description in dictionary
            {
                SaveNewDescriptionToDictionary(VarList[i]);
            }
            List<Description> descriptions = new List<Description>();
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, descriptionFileName);
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<Description>));
            // A missing file is created holding an empty list, and the empty list is returned. A
            // malformed file makes Deserialize throw, and nothing here catches it.
            if (File.Exists(filePath))
            {
                using (StreamReader reader = new StreamReader(filePath))
                {
                    descriptions = (List<Description>)xmlSerializer.Deserialize(reader);
                }
            }
            else
            {
                using (StreamWriter writer = new StreamWriter(filePath))
                {
                    xmlSerializer.Serialize(writer, descriptions);
                }
            }
            return descriptions;
        }

        /*
         * Method that shows up as the tool closes. It saves the dictionary with its previous keyword.
         */
        private void SaveDescriptions_Closing(object sender, CancelEventArgs e)
        {
            // Rows still in the grid hold edits not yet in the dictionary, so they are flushed
            // before writing.
            for (int i = 0; i < VarList.Count; i++) //Saves description in dictionary
            {
                SaveNewDescriptionToDictionary(VarList[i]);
            }
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, descriptionFileName);
            List<Description> descriptionList = new List<Description>();
            // SortedDictionary enumerates keys in ascending order, so the file lists variable
            // numbers from lowest to highest.
            foreach (var kvp in descriptionDictionary)
            {
                descriptionList.Add(new Description { UserVar = kvp.Key, DescriptionContent = kvp.Value });
            }
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<Description>));
            // This overwrites the whole file with the full dictionary, including notes for
            // variables not currently shown.
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                xmlSerializer.Serialize(writer, descriptionList);
            }
        }
        
       /*
        * Only saves the input description to the dictionary if there's been a change made, or if it's a new variable number
        * with a description that has yet to be included in the dictionary. Otherwise, there's no point in rewriting a variable that
        * hasn't been changed.
        */
        private void SaveNewDescriptionToDictionary(SystemVariable systemVar)
        {
            // An existing entry is replaced even by empty text, so clearing a note in the grid
            // stores the empty text rather than removing the key.
            if (descriptionDictionary.TryGetValue(systemVar.InputVar, out string oldDescription)) 
            {
              if(systemVar.VarDescription != oldDescription) //If there's a change
              {
                  descriptionDictionary[systemVar.InputVar] = systemVar.VarDescription; //Save the new description at this variable number.
              }
            }
            else if(systemVar.VarDescription != "") //If it's a new description that doesn't exist in the dictionary. 
            {
                descriptionDictionary[systemVar.InputVar] = systemVar.VarDescription;
            }
        }

        //This method allows the user to be able to use the enter key instead of clicking the "+" button.
        private void UserVarInput_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                AddVariable();
                // Return is marked as handled so no further handling of the key takes place.
                e.Handled = true; // Prevent default behavior
            }
        }
    }
}
