/*
 * Supplies PLC source lines from a given file, falling back to a bundled template when that file
 * is missing or unreadable. Template reads set ForcePlcWrite before reading. A failed template
 * read shows a fatal error and rethrows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Wizard.Utility;

namespace Wizard.Plc;

internal static class Loader
{
	public static List<string> TryLoadFile(string filePath)
	{
		try
		{
			if (File.Exists(filePath))
			{
				return Utility.FileOps.TryReadFile(filePath, true);
			}
			// A missing file is reported to the user; any exception instead falls back to the
			// template without a message.
			Utility.MessageUtils.ShowErrorMessage(Wizard.Resources.Strings.Messages.FailedPLCSourceLoad);
			return TryLoadTemplateFile();
		}
		catch (Exception)
		{
			return TryLoadTemplateFile();
		}
	}

public static List<string> TryLoadTemplateMessageFile()
	{
		string filePath = "";

		// Picks the message template by machine type, checking Mill, Router, Plasma, then Lathe.
		if (MainWindow.mainWindow.IsMill)
		{
			filePath = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\mill_plcmsg.txt";
		}
		else if (MainWindow.mainWindow.IsRouter)
		{
			filePath = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\router_plcmsg.txt";
		}
		else if (MainWindow.mainWindow.IsPlasma)
		{
			filePath = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\plasma_plcmsg.txt";
		}
		else if (MainWindow.mainWindow.IsLathe)
		{
			filePath = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\lathe_plcmsg.txt";
		}

		try
		{
			// Set before the read, so it stays set even when the read fails.
			MainWindow.wizardSettings.ForcePlcWrite = true;
			return Utility.FileOps.TryReadFile(filePath, true);
		}
		catch (Exception ex)
		{
			Utility.MessageUtils.ShowFatalErrorMessage(ex);
			throw;
		}
	}

	public static List<string> TryLoadTemplateFile()
{
	string filePath = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\acorn_universal_template.src";
	try
	{
		MainWindow.wizardSettings.ForcePlcWrite = true;
		return Utility.FileOps.TryReadFile(filePath, true);
	}
	catch (Exception ex)
	{
		Utility.MessageUtils.ShowFatalErrorMessage(ex);
		throw;
	}
}
}
