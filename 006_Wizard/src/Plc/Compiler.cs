/*
 * Runs the external PLC compiler on the configured PLC file and reports failures to the user. The
 * constructor reads the file name from the PLC configuration once. Run appends the MPU extension
 * and starts the compiler hidden, with its standard output redirected. CollectPlcCompileData
 * gathers each output line into a buffer while Run waits for the process to end. If the collected
 * output contains the word error in any letter case, Run shows it in an error message.
 */
using Wizard.Plc.Configuration;
using System;
using System.Text;
using System.Diagnostics;
using Wizard.Resources.Strings;
using Wizard.Utility;

namespace Wizard.Plc
{
    class Compiler
    {
        private readonly string plcFileName;
        private StringBuilder plcCompileOutputString;

        public Compiler()
        {
            plcFileName = Configuration.Manager.PLCFilename;
        }

        public void Run()
        {
            string file = plcFileName;
            file += Files.MPU;

            // A fresh buffer for each run, so output from an earlier compile never reaches this
            // run's error check.
            plcCompileOutputString = new StringBuilder();

            string executable = Files.MPUComp;

            // CreateNoWindow = true stops command window being briefly created and flashes on the screen
            ProcessStartInfo startinfo = new ProcessStartInfo
            {
                FileName = executable,
                CreateNoWindow = true,
                Arguments = file,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };

            Process process = new Process
            {
                StartInfo = startinfo
            };

            process.OutputDataReceived += new DataReceivedEventHandler(CollectPlcCompileData);

            try
            {
                process.Start();
                // Asynchronous reading can only begin after Start; from then on
                // CollectPlcCompileData is called once per output line.
                process.BeginOutputReadLine();
                process.WaitForExit();

                // The parameterless WaitForExit also waits for the redirected output to be
                // drained, so the buffer is complete by the time it is searched here.
                if (plcCompileOutputString.ToString().IndexOf("error", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    MessageUtils.ShowErrorMessage(Messages.PLCComplieError + "\n\n" + plcCompileOutputString);
                }
            }
            catch (Exception e)
            {
                MessageUtils.ShowErrorMessage(Messages.PLCCompilerError);
                new WizardException(Messages.PLCExecuteError, e);
            }
        }

        private void CollectPlcCompileData(object sendingProcess,
                                           DataReceivedEventArgs outline)
        {
            // Data is null for the end-of-stream event, which then appends only an empty line.
            plcCompileOutputString.AppendLine(outline.Data);
        }
    }
}
