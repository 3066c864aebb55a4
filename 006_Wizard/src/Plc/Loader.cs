/*
 * Supplies the PLC source and message files as lists of lines. TryLoadFile reads the requested
 * file and falls back to a board-specific template when the file is missing or reading throws. The
 * template loaders pick a path under MainWindow.rootPath from the machine or board type and set
 * ForcePlcWrite before reading. On failure they show a fatal error and rethrow.
 */
using System.Collections.Generic;
using System.IO;
using Wizard.Resources.Strings;
using Wizard.Utility;

namespace Wizard.Plc
{
    static class Loader
    {
        public static List<string> TryLoadFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    // An exception from reading lands in the catch below and also falls back to
                    // the template, but without the message shown for a missing file.
                    return FileOps.TryReadFile(filePath, true);
                }
                else
                {
                    MessageUtils.ShowErrorMessage(Messages.FailedPLCSourceLoad);
                    return TryLoadTemplateFile();
                }
            }
            catch (System.Exception)
            {
                return TryLoadTemplateFile();
            }
        }

        public static List<string> TryLoadTemplateMessageFile()
        {
            string templatePath = "";

            // The first matching machine type wins, checked in this order.
            if (MainWindow.mainWindow.IsMill)
                templatePath = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\mill_plcmsg.txt";
            else if (MainWindow.mainWindow.IsRouter)
                templatePath = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\router_plcmsg.txt";
            else if (MainWindow.mainWindow.IsPlasma)
                templatePath = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\plasma_plcmsg.txt";
            else if (MainWindow.mainWindow.IsLathe)
                templatePath = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\lathe_plcmsg.txt";
            else if (MainWindow.mainWindow.IsLaser)
                templatePath = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\laser_plcmsg.txt";

            try
            {
                // ForcePlcWrite is set before the read, so it stays true even when the read fails.
                MainWindow.wizardSettings.ForcePlcWrite = true;
                return FileOps.TryReadFile(templatePath, true);
            }
            catch (System.Exception ex1)
            {
                MessageUtils.ShowFatalErrorMessage(ex1);
                throw;
            }
        }

        public static List<string> TryLoadTemplateFile()
        {
            string templatePath = "";

            // AcornSix is checked before Hickory; any other board gets the universal template.
            if (MainWindow.mainWindow.IsAcornSix)
                templatePath = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\AcornSix_Wizard_PLC_Template.src";
            else if (MainWindow.mainWindow.IsHickory)
                templatePath = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\Centroid-Template-Hickory.src";
            else
                templatePath = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\acorn_universal_template.src";

            try
            {
                MainWindow.wizardSettings.ForcePlcWrite = true;
                return FileOps.TryReadFile(templatePath, true);
            }
            catch (System.Exception ex1)
            {
                MessageUtils.ShowFatalErrorMessage(ex1);
                throw;
            }
        }
    }
}
