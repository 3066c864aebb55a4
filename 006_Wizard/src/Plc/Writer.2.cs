/*
 * Rewrites the machine-specific PLC source by replacing the content of each wizard region with
 * text from the build manager. It then saves that source and writes the message file from its
 * template. The target file follows the main window's machine flags and falls back to the lathe
 * file when none is set. Run's order matters: regions are edited in the in-memory list before it
 * is written out. Failures while saving either file are shown as error messages, but an error
 * while rewriting regions from the template reaches the caller.
 */
using System;
using System.Collections.Generic;
using Wizard.Resources.Strings;
using Wizard.Utility;
using static Wizard.Plc.WizardRegion;

namespace Wizard.Plc
{
    public class Writer
    {
        private readonly Build.Manager builder;
        private readonly string fileName;
        /// <summary>
        /// Lines of the PLC source, edited in place by WriteRegions. It stays null until
        /// TryWriteWizardRegionContent runs.
        /// </summary>
        private List<string> file;
        private List<string> files;
        // ------------------------------------------------------------------------------------------

        public Writer(Build.Manager builder)
        {
            this.builder = builder;

            fileName = MainWindow.mainWindow.IsMill ? Files.MillPLC :
                       MainWindow.mainWindow.IsRouter ? Files.RouterPLC :
                       MainWindow.mainWindow.IsPlasma ? Files.PlasmaPLC : Files.LathePLC;
        }
        public void Run()
        {
            TryWriteWizardRegionContent();
            TryWriteOutSourceFile();
            TryWritePLCMessageContent();
        }

        // ------------------------------------------------------------------------------------------
        private void RemoveOldDefinitions(WizardRegion region)
        {
            // ContentBegin and ContentEnd are both inclusive, so a region from index 10 to 14
            // removes 5 lines. Bad bounds raise ArgumentOutOfRangeException, which WriteRegions
            // remaps.
            file.RemoveRange(region.ContentBegin, region.ContentEnd - region.ContentBegin + 1);
        }
        // ------------------------------------------------------------------------------------------
        private void TryWriteOutSourceFile()
        {
            try
            {
                FileOps.TryWriteToFile(file, $"{MainWindow.rootPath}\\{fileName}");
            }
            catch (Exception e)
            {
                MessageUtils.ShowErrorMessage($"{Messages.PLCWriteError}\n\n{e.Message}");
            }
        }
        // ------------------------------------------------------------------------------------------
        private void TryWritePLCMessageContent()
        {
            try
            {
                files = Loader.TryLoadTemplateMessageFile();
                FileOps.TryWriteToFile(files, $"{MainWindow.rootPath}\\{Files.PLCmsg}");
            }
            catch (Exception e)
            {
                MessageUtils.ShowErrorMessage($"{Messages.PLCMSGWriterError}\n\n{e.Message}");
            }
        }
        // ------------------------------------------------------------------------------------------
        private void TryWriteWizardRegionContent()
        {
            try
            {
                // Any failure, whether loading the existing file or rewriting its regions, reloads
                // from the template and starts over, discarding partial edits. A second failure
                // propagates.
                file = Loader.TryLoadFile(fileName);
                WriteRegions();
            }
            catch (Exception)
            {
                file = Loader.TryLoadTemplateFile();
                WriteRegions();
            }
        }
        private void WriteRegions()
        {
            // Regions are handled in enum order. Each is located again in the current list, so
            // positions shifted by earlier edits are picked up.
            foreach (RegionName regionName in Enum.GetValues(typeof(RegionName)))
            {
                WizardRegion region = Parser.FindWizardRegion(regionName, file);

                // The date region has no build content, so it is found but never rewritten.
                if (regionName != RegionName.Date)
                {
                    RemoveOldDefinitions(region);

                    try
                    {
                        List<string> content = new List<string>();

                        // A false return means the builder has no content for this region. It is
                        // turned into the missing-region message below.
                        if (builder.TryGetBuildRegionContent(regionName, content))
                        {
                            file.InsertRange(region.ContentBegin, content);
                        }
                        else
                        {
                            throw new NotImplementedException();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Each known exception is rethrown with a message naming the region:
                        // out-of-range indices and absent content give the missing-region text. A
                        // null argument becomes an empty-region ArgumentException that keeps only
                        // the original's inner exception.
                        if (ex is ArgumentOutOfRangeException)
                            throw new ArgumentOutOfRangeException($"{Messages.MissingWizardRegion} {region.Name}!");

                        if (ex is NotImplementedException)
                            throw new NotImplementedException($"{Messages.MissingWizardRegion} {region.Name}!");

                        if (ex is ArgumentNullException)
                            throw new ArgumentException($"{Messages.EmptyWizardRegion} {region.Name}!", ex.InnerException);
                        // Any other exception propagates unchanged.
                        throw;
                    }
                }
            }
        }
        // ------------------------------------------------------------------------------------------
    }
}
