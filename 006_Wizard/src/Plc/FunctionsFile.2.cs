/*
 * Reads and writes the PLC function catalogue as XML with root element Functions, at a path
 * relative to the working directory. Load appends one unselected Definition per stored function to
 * the given Definitions. GenerateFrom writes the functions held in Definitions back, overwriting
 * the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Wizard.Plc.Function;
using Wizard.Resources.Strings;

namespace Wizard.Plc;

internal static class FunctionsFile
{
	private const string functionsFile = ".\\resources\\wizard\\default\\plc\\functions.xml";

	public static void Load(Definitions plc)
	{
		if (File.Exists(".\\resources\\wizard\\default\\plc\\functions.xml"))
		{
			try
			{
				XmlRootAttribute root = new XmlRootAttribute("Functions");
				XmlSerializer deserializer = new XmlSerializer(typeof(List<PlcFunction>), root);
				StreamReader streamReader = new StreamReader(".\\resources\\wizard\\default\\plc\\functions.xml");
				try
				{
					// Each Definition gets the default I/O number and state; only the function
					// comes from the file.
					List<PlcFunction> allFunctions = new List<PlcFunction>((List<PlcFunction>)deserializer.Deserialize(streamReader));
					foreach (PlcFunction function in allFunctions)
					{
						plc.All.Add(new Definition
						{
							Function = function
						});
					}
				}
				finally
				{
					if (streamReader != null)
					{
						((IDisposable)streamReader).Dispose();
					}
				}
			}
			catch (InvalidOperationException myOperationException)
			{
				// Deserialization failures become an InvalidOperationException with a readable
				// message, carrying the caught exception's inner exception.
				throw new InvalidOperationException(Wizard.Resources.Strings.Messages.DeSerializeError, myOperationException.InnerException);
			}
		}
		else
		{
			// A missing file is an error, not an empty catalogue.
			throw new FileNotFoundException(Wizard.Resources.Strings.Messages.NoPLCFunctionsFile);
		}
	}

	public static void GenerateFrom(Definitions plc)
	{
		List<PlcFunction> functions = new List<PlcFunction>();
		foreach (Definition definition in plc.All)
		{
			functions.Add(definition.Function);
		}
		GenerateFrom(functions);
	}

public static void GenerateFrom(List<PlcFunction> functions)
{
	XmlRootAttribute root = new XmlRootAttribute("Functions");
	using StreamWriter streamWriter = new StreamWriter(".\\resources\\wizard\\default\\plc\\functions.xml");
	XmlSerializer serializer = new XmlSerializer(functions.GetType(), root);
	serializer.Serialize(streamWriter, functions);
}
}
