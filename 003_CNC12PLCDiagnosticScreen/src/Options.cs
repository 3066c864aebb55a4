/*
 * Keeps the diagnostic window's settings (on-top flag, size, position and forced-output message
 * flag) as name/value text pairs in a dictionary, and stores them as an XML list in
 * PLCDiagnosticsOptions.xml in the working directory. The constructor runs Load, which imports the
 * file, fills in any setting the file lacks with its default, and writes the full set back, so
 * every enum key is present afterwards. The typed properties parse the stored text on every read.
 * Outside Load, a value that fails to parse shows a message, resets every setting to its default
 * and saves. Callers change settings by editing OptionCollection values and then calling Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml.Serialization;

namespace CNC12PLCDiagnosticScreen
{
    public class Options
    {
        /// <summary>
        /// One serialized setting: the enum key and its value, kept as text.
        /// </summary>
        public class PLCSkinOption
        {
            public Option Name
            {
                get;
                set;
            }
            public string Value
            {
                get;
                set;
            }
            public PLCSkinOption(Option key, string value)
            {
                Name = key;
                Value = value;

            }
            /// <summary>
            /// XmlSerializer needs this public parameterless constructor to rebuild entries on
            /// import.
            /// </summary>
            public PLCSkinOption()
            {
            }
        }
        /// <summary>
        /// Load walks every member of this enum. A new member with no case of its own goes through
        /// the double branch and is stored as "1".
        /// </summary>
        public enum Option
        {
            KeepOnTop,
            Height,
            Width,
            PositionX,
            PositionY,
            DisplayForcedOutputMessage
        }
        /// <summary>
        /// This is a relative path, so the file is read and written in the process's current
        /// directory.
        /// </summary>
        private const string _optionsFile = "PLCDiagnosticsOptions.xml";
        /// <summary>
        /// True only while Load fills in missing keys. It stops the parse-failure handler from
        /// showing a message or calling DefaultOptions, whose indexers would throw while keys are
        /// still missing.
        /// </summary>
        private bool SupressErrorMessages;
        /// <summary>
        /// ErrorOptionFileNotFound repeats these defaults as literal strings, so a change here must
        /// also be made there.
        /// </summary>
        private bool KeepOnTopDefault = true;
        private double HeightDefault = 400;
        private double WidthDefault = 1000;
        private double PositionXDefault = 150;
        private double PositionYDefault = 472;
        private bool DisplayForcedOutputMessageDefault = true;

        public bool KeepOnTop
        {
            get { return GetBoolOption(Option.KeepOnTop); }
        }
        public double Height
        {
            get { return GetDoubleOption(Option.Height); }
        }
        public double Width
        {
            get { return GetDoubleOption(Option.Width); }
        }
        public double PositionX
        {
            get { return GetDoubleOption(Option.PositionX); }
        }
        public double PositionY
        {
            get { return GetDoubleOption(Option.PositionY); }
        }
        public bool DisplayForcedOutputMessage
        {
            get { return GetBoolOption(Option.DisplayForcedOutputMessage); }
        }
        /// <summary>
        /// Maps each key to its entry. After construction it holds one entry per enum member, and
        /// Load's Add throws if the file repeats a key.
        /// </summary>
        public Dictionary<Option, PLCSkinOption> OptionCollection
        {
            get;
            set;
        }
        public Options()
        {
            OptionCollection = new Dictionary<Option, PLCSkinOption>();
            Load();
        }
        /// <summary>
        /// A missing key makes GetOption throw, and text that is not a boolean makes
        /// Convert.ToBoolean throw FormatException. Both reach the catch, which returns
        /// KeepOnTopDefault for either bool key.
        /// </summary>
        public bool GetBoolOption(Option option)
        {
            try
            {
                return (Convert.ToBoolean(GetOption(option)));
            }
            catch
            {
                ErrorOptionFileCurrupt();
                return KeepOnTopDefault;
            }
        }
        public double GetDoubleOption(Option option)
        {
            try
            {
                return (Convert.ToDouble(GetOption(option)));
            }
            catch
            {
                ErrorOptionFileCurrupt();
                switch (option)
                {
                    case Option.Height:
                        {
                            return HeightDefault;
                        }
                    case Option.Width:
                        {
                            return WidthDefault;
                        }
                    case Option.PositionX:
                        {
                            return PositionXDefault;
                        }
                    case Option.PositionY:
                        {
                            return PositionYDefault;
                        }
                }
                return 1;
            }
        }
        /// <summary>
        /// Works only on an empty dictionary: a second call on the same instance throws when Add
        /// meets an existing key.
        /// </summary>
        public void Load()
        {
            List<PLCSkinOption> tbOptions = Import();
            foreach (PLCSkinOption so in tbOptions)
            {
                OptionCollection.Add(so.Name, so);
            }
            SupressErrorMessages = true;
            // Missing keys are filled by calling the getters, which fail on the absent key and
            // return defaults. For example, a file without PositionY gets "472".
            foreach (Option option in Enum.GetValues(typeof(Option)))
            {
                PLCSkinOption so;
                if (!OptionCollection.TryGetValue(option, out so))
                {
                    switch (option)
                    {
                        case Option.KeepOnTop:
                        case Option.DisplayForcedOutputMessage:
                            {
                                so = new PLCSkinOption(option, GetBoolOption(option).ToString());
                                break;
                            }
                        default:
                            {
                                so = new PLCSkinOption(option, GetDoubleOption(option).ToString());
                                break;
                            }
                    }
                    OptionCollection.Add(option, so);
                }
            }
            SupressErrorMessages = false;
            // Writes the completed set, so the next start finds every key.
            Save();
        }
        /// <summary>
        /// Copies the entries in dictionary enumeration order and overwrites the whole file.
        /// </summary>
        public void Save()
        {
            List<PLCSkinOption> options = new List<PLCSkinOption>(OptionCollection.Count);
            foreach (Option option in OptionCollection.Keys)
            {
                options.Add(new PLCSkinOption(option, OptionCollection[option].Value));
            }
            Export(options);
        }
        /// <summary>
        /// Returns the file's entries. A missing file gives the built-in default list, and XML the
        /// serializer rejects ends the process after a message.
        /// </summary>
        List<PLCSkinOption> Import()
        {
            List<PLCSkinOption> optionsList = new List<PLCSkinOption>();
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(List<PLCSkinOption>));
                using (StreamReader OptionStream = new StreamReader(_optionsFile))
                {
                    try
                    {
                        optionsList = (List<PLCSkinOption>)deserializer.Deserialize(OptionStream);
                        OptionStream.Close();
                    }
                    catch (InvalidOperationException e)
                    {
                        ErrorOptionMissing(e);
                    }
                }
            }
            catch (FileNotFoundException e1)
            {
                optionsList = ErrorOptionFileNotFound(e1);
            }
            return optionsList;
        }
        void Export(List<PLCSkinOption> optionsList)
        {
            StreamWriter OptionStream = new StreamWriter(_optionsFile);
            XmlSerializer serializer = new XmlSerializer(typeof(List<PLCSkinOption>));
            serializer.Serialize(OptionStream, optionsList);
            OptionStream.Close();
        }
        /// <summary>
        /// TryGetValue leaves p null when the key is absent, so p.Value throws. The getters rely on
        /// that throw to reach their default branch.
        /// </summary>
        private string GetOption(Option option)
        {
            PLCSkinOption p;
            OptionCollection.TryGetValue(option, out p);
            return p.Value;
        }
        /// <summary>
        /// Overwrites all six values in place, then saves. The indexers need every key present,
        /// which Load ensures.
        /// </summary>
        public void DefaultOptions()
        {
            OptionCollection[Option.KeepOnTop].Value = Convert.ToString(KeepOnTopDefault);
            OptionCollection[Option.Height].Value = Convert.ToString(HeightDefault);
            OptionCollection[Option.Width].Value = Convert.ToString(WidthDefault);
            OptionCollection[Option.PositionX].Value = Convert.ToString(PositionXDefault);
            OptionCollection[Option.PositionY].Value = Convert.ToString(PositionYDefault);
            OptionCollection[Option.DisplayForcedOutputMessage].Value = Convert.ToString(DisplayForcedOutputMessageDefault);
            Save();
        }
        /// <summary>
        /// Outside Load this resets every setting, not only the bad one. The calling getter still
        /// returns its own default afterwards.
        /// </summary>
        public void ErrorOptionFileCurrupt()
        {
            if (!SupressErrorMessages)
            {
				MessageBox.Show("Error: An option in the options file got corrupt. Setting all options to their defaults.", "Option File Currupt", MessageBoxButton.OK, MessageBoxImage.Hand);
                DefaultOptions();
            }
        }
        /// <summary>
        /// Ends the application with exit code 0 after the message, before anything is written.
        /// </summary>
        void ErrorOptionMissing(InvalidOperationException e)
        {
            MessageBox.Show(e.Message + "  Not All Options are in the options.xml");
            Environment.Exit(0);
        }
        /// <summary>
        /// Builds six default entries as text. They reach the file only when Load calls Save.
        /// </summary>
        List<PLCSkinOption> ErrorOptionFileNotFound(FileNotFoundException e)
        {
            List<PLCSkinOption> optionsList = new List<PLCSkinOption>();
            MessageBox.Show(e.Message + "\nCreating a default options file.");
            PLCSkinOption option = new PLCSkinOption();
            option.Name = Option.KeepOnTop;
            option.Value = Convert.ToString(true);
            optionsList.Add(option);

            option = new PLCSkinOption();
            option.Name = Option.Height;
            option.Value = "400";
            optionsList.Add(option);

            option = new PLCSkinOption();
            option.Name = Option.Width;
            option.Value = "1000";
            optionsList.Add(option);

            option = new PLCSkinOption();
            option.Name = Option.PositionX;
            option.Value = "150";
            optionsList.Add(option);

            option = new PLCSkinOption();
            option.Name = Option.PositionY;
            option.Value = "472";
            optionsList.Add(option);

            option = new PLCSkinOption();
            option.Name = Option.DisplayForcedOutputMessage;
            option.Value = Convert.ToString(true);
            optionsList.Add(option);
            return optionsList;
        }
    }
}
