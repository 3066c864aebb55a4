/*
 * Reads and writes the PLC function catalogue as XML under a "Functions" root at a fixed relative
 * path, resolved against the process's current directory. Load appends a Definition wrapping each
 * deserialized PlcFunction to Definitions.All and does nothing for servo setups. GenerateFrom
 * writes the functions back with the same root and list type, so the file round-trips.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Wizard.Plc.Function;
using Wizard.Resources.Strings;

namespace Wizard.Plc
{
    static class FunctionsFile
    {
        const string functionsFile = ".\\resources\\wizard\\default\\plc\\functions.xml";

        public static void Load(Definitions plc)
        {
            if (!MainWindow.mainWindow.IsServo)
            {
                if (File.Exists(functionsFile))
                {
                    try
                    {
                        XmlRootAttribute xmlRootAttribute = new XmlRootAttribute("Functions");

                        XmlSerializer serializer = new XmlSerializer(typeof(List<PlcFunction>), xmlRootAttribute);

                        using (StreamReader sr = new StreamReader(functionsFile))
                        {
                            List<PlcFunction> functions = ((List<PlcFunction>)serializer.Deserialize(sr));
                            foreach (PlcFunction pf in new List<PlcFunction>(functions))
                            {
                                // Appends without clearing All, so calling Load twice would
                                // duplicate every entry.
                                plc.All.Add(new Definition { Function = pf });
                            }
                        }
                    }
                    catch (InvalidOperationException ex)
                    {
                        // XmlSerializer reports malformed XML as InvalidOperationException; it is
                        // rethrown with the localized message, keeping only the inner exception as
                        // cause.
                        throw new InvalidOperationException(Messages.DeSerializeError, ex.InnerException);
                    }
                }
                else
                {
                    throw new FileNotFoundException(Messages.NoPLCFunctionsFile);
                }
            }
        }

        public static void GenerateFrom(Definitions plc)
        {
            List<PlcFunction> plcFunctions = new List<PlcFunction>();
            foreach (Definition def in plc.All)
            {
                plcFunctions.Add(def.Function);
            }
            GenerateFrom(plcFunctions);
        }

        public static void GenerateFrom(List<PlcFunction> functions)
        {
            XmlRootAttribute xmlRootAttribute = new XmlRootAttribute("Functions");
            // A StreamWriter opened on just a path overwrites any existing file.
            using (StreamWriter sw = new StreamWriter(functionsFile))
            {
                XmlSerializer serializer = new XmlSerializer(functions.GetType(), xmlRootAttribute);
                serializer.Serialize(sw, functions);
            }
        }
    }
}
