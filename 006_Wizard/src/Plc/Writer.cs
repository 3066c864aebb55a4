/*
 * Regenerates the PLC source file. It loads the existing file, falling back to the template if
 * loading or region rewriting throws, and replaces the content of each wizard region except Date
 * with content from the builder. The file is then written under MainWindow.rootPath, followed by
 * the message file taken from a template. File-write failures are shown and swallowed. A region
 * failure on the template too reaches Run, which shows a fatal error and rethrows.
 */
using Wizard.Plc.Build;
using System;
using System.Collections.Generic;
using Wizard.Plc.Configuration;
using Strings = Wizard.Resources.Strings;
using Wizard.Utility;

namespace Wizard.Plc
{
    public class Writer
    {
        #region Members

        private readonly Build.Manager builder;
        private readonly string fileName;
        /// <summary>
        /// Lines of the source file, edited in place by WriteRegions.
        /// </summary>
        private List<string> file;
        /// <summary>
        /// Lines of the message template, written out unchanged.
        /// </summary>
        private List<string> files;

        #endregion Members

        #region Constructor

        public Writer(Build.Manager builder)
        {
            this.builder = builder;
            // The same name is used for loading and for the output path under rootPath.
            fileName = Configuration.Manager.PLCFilename;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Regions are rebuilt in memory before anything is written.
        /// </summary>
        public void Run()
        {
            try
            {
                TryWriteWizardRegionContent();
                TryWriteOutSourceFile();
                TryWritePLCMessageContent();
            }
            catch (Exception ex)
            {
                MessageUtils.ShowFatalErrorMessage(ex);
                throw;
            }
        }

        /// <summary>
        /// ContentBegin and ContentEnd are both inclusive, so 10 to 14 removes 5 lines.
        /// </summary>
        private void RemoveOldDefinitions(WizardRegion region)
        {
            file.RemoveRange(region.ContentBegin, (region.ContentEnd - region.ContentBegin) + 1);
        }

        private void TryWriteOutSourceFile()
        {
            try
            {
                FileOps.TryWriteToFile(file, MainWindow.rootPath + @"\" + fileName);
            }
            catch (Exception ex)
            {
                MessageUtils.ShowErrorMessage(Strings.Messages.PLCWriteError + "\n\n" + ex.Message);
            }
        }

        private void TryWritePLCMessageContent()
        {
            try
            {
                files = Loader.TryLoadTemplateMessageFile();

                string path = MainWindow.rootPath + @"\" + Strings.Files.PLCmsg;
                FileOps.TryWriteToFile(files, path);
            }
            catch (Exception ex)
            {
                MessageUtils.ShowErrorMessage(Strings.Messages.PLCMSGWriterError + "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// A failed first pass is discarded: the template is loaded fresh and processed again. If
        /// the second pass fails, the exception propagates.
        /// </summary>
        private void TryWriteWizardRegionContent()
        {
            try
            {
                file = Loader.TryLoadFile(fileName);
                WriteRegions();
            }
            catch (Exception)
            {
                file = Loader.TryLoadTemplateFile();
                WriteRegions();
            }
        }

        /// <summary>
        /// Regions are handled in enum order. Each one is looked up in the already edited list, so
        /// its indexes reflect earlier insertions.
        /// </summary>
        private void WriteRegions()
        {
            foreach (WizardRegion.RegionName regionName in Enum.GetValues(typeof(WizardRegion.RegionName)))
            {
                var region = Parser.FindWizardRegion(regionName, file);

                // Date is looked up but left untouched.
                if (regionName == WizardRegion.RegionName.Date)
                    continue;

                // This call is outside the try, so a range error here propagates without the
                // region message.
                RemoveOldDefinitions(region);

                try
                {
                    var content = new List<string>();

                    // A false result becomes a NotImplementedException, which the catch below
                    // rewraps with the region name.
                    if (!builder.TryGetBuildRegionContent(regionName, content))
                        throw new NotImplementedException();

                    file.InsertRange(region.ContentBegin, content);
                }
                catch (Exception ex)
                {
                    // Out-of-range and not-implemented errors become the missing-region message. A
                    // null argument becomes an ArgumentException with the empty-region message,
                    // carrying the original exception's inner exception. Anything else is rethrown
                    // unchanged.
                    if (ex is ArgumentOutOfRangeException)
                        throw new ArgumentOutOfRangeException(Strings.Messages.MissingWizardRegion + ' ' + region.Name + '!');

                    if (ex is NotImplementedException)
                        throw new NotImplementedException(Strings.Messages.MissingWizardRegion + ' ' + region.Name + '!');
                    if (ex is ArgumentNullException)
                        throw new ArgumentException(Strings.Messages.EmptyWizardRegion + ' ' + region.Name + '!', ex.InnerException);

                    throw;
                }
            }
        }

        #endregion Methods
    }
}
