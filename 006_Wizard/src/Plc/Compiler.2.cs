/*
 * Picks a PLC source name from the main window's machine type and runs the external compiler on it
 * as a hidden process. An event handler gathers the compiler's standard output into a
 * StringBuilder. If that output contains the word error, it is shown to the user. Each Run
 * replaces the builder, so the handler appends only to the current run's output.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows;

namespace Wizard.Plc;

internal class Compiler
{
	private readonly string plcFileName;

	private StringBuilder? plcCompileOutputString;

	public Compiler()
	{
		// Mill is checked first, then Router, then Plasma; any other type falls through to the
		// lathe file.
		plcFileName = ((!MainWindow.mainWindow.IsMill) ? (MainWindow.mainWindow.IsRouter ? Wizard.Resources.Strings.Files.RouterPLC : (MainWindow.mainWindow.IsPlasma ? Wizard.Resources.Strings.Files.PlasmaPLC : Wizard.Resources.Strings.Files.LathePLC)) : Wizard.Resources.Strings.Files.MillPLC);
	}

	public void Run()
	{
		string text = plcFileName + Wizard.Resources.Strings.Files.MPU;
		plcCompileOutputString = new StringBuilder();
		ProcessStartInfo startInfo = new ProcessStartInfo
		{
			FileName = Wizard.Resources.Strings.Files.MPUComp,
			CreateNoWindow = true,
			Arguments = text,
			UseShellExecute = false,
			RedirectStandardOutput = true
		};
		Process process = new Process
		{
			StartInfo = startInfo
		};
		process.OutputDataReceived += CollectPlcCompileData;
		try
		{
			process.Start();
			process.BeginOutputReadLine();
			// WaitForExit without a timeout also waits for the redirected output to finish, so the
			// builder is complete before it is searched.
			process.WaitForExit();
			if (plcCompileOutputString.ToString().IndexOf("error", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				Utility.MessageUtils.ShowErrorMessage(Wizard.Resources.Strings.Messages.PLCComplieError + "\n\n" + plcCompileOutputString?.ToString());
			}
		}
		catch (Exception ex)
		{
			Utility.MessageUtils.ShowErrorMessage(Wizard.Resources.Strings.Messages.PLCCompilerError);
			new WizardException(Wizard.Resources.Strings.Messages.PLCExecuteError, ex);
		}
	}

private void CollectPlcCompileData(object sendingProcess, DataReceivedEventArgs outline)
{
	StringBuilder? stringBuilder = plcCompileOutputString;
	if (stringBuilder != null)
	{
		// At the end of output Data is null, which AppendLine turns into an empty line.
		stringBuilder.AppendLine(outline.Data);
	}
}
}
