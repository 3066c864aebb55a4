/*
 * Attaches and detaches a Win32 console for the process and routes log text to it and to a file.
 * Show and Hide pair AllocConsole and FreeConsole with a reset of Console's writers, so output
 * keeps working across repeated toggles. WriteLine and Write check two independent flags:
 * UsingConsole for console output and WriteToDebugFile for appending to RestartModeLog.txt, with a
 * mutex serializing the file appends.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Traverse
{
	public static class ConsoleManager
	{
		private const string Kernal32_DllName = "kernel32.dll";

		[DllImport(Kernal32_DllName)]
		private static extern bool AllocConsole();

		[DllImport(Kernal32_DllName)]
		private static extern bool FreeConsole();

		[DllImport(Kernal32_DllName)]
		private static extern IntPtr GetConsoleWindow();

		[DllImport(Kernal32_DllName)]
		private static extern int GetConsoleOutputCP();

		public static bool HasConsole
		{
			// A console is taken to exist exactly when kernel32 reports a window handle;
			// IntPtr.Zero means none.
			get { return GetConsoleWindow() != IntPtr.Zero; }
		}

		public static bool UsingConsole { get; set; } = false;

		public static bool WriteToDebugFile { get; set; } = false;

		// Ensures that the console still works after freeing and reinitializing the console
		private static void SetOutAndErrorNull()
		{
			Console.SetOut(TextWriter.Null);
			Console.SetError(TextWriter.Null);
		}

		// Ensures that the console still works after freeing and reinitializing the console
		private static void InvalidateOutAndError()
		{
			Type type = typeof(Console);

			// Reaches Console's non-public cached writer fields and its initializer by name,
			// clears both writers and then invokes the initializer so that Console builds fresh
			// writers. This depends on those member names existing in the runtime.
			System.Reflection.FieldInfo _out = type.GetField("_out",
				System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);

			System.Reflection.FieldInfo _error = type.GetField("_error",
				System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);

			System.Reflection.MethodInfo _InitializeStdOutError = type.GetMethod("InitializeStdOutError",
				System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);

			_out.SetValue(null, null);
			_error.SetValue(null, null);

			_InitializeStdOutError.Invoke(null, new object[] { true });
		}

		public static void Show()
		{
			if (!HasConsole)
			{
				// Order matters here: the console must exist before the writers are rebuilt, so
				// that they bind to its handles.
				AllocConsole();
				InvalidateOutAndError();
			}
		}

		public static void Hide()
		{
			if (HasConsole)
			{
				// The writers are swapped to TextWriter.Null before the console is freed, so later
				// Console writes are discarded instead of going to a released handle.
				SetOutAndErrorNull();
				FreeConsole();
			}
		}

		public static void Toggle()
		{
			if (HasConsole)
			{
				Hide();
			}
			else
			{
				Show();
			}
		}

		/// <summary>
		/// The mutex is unnamed, so it only serializes writers inside this process.
		/// </summary>
		private static Mutex fileWriteMutex = new Mutex();
		/// <summary>
		/// This is a relative path, resolved against the process's current directory on each
		/// append.
		/// </summary>
		const string logFile = "RestartModeLog.txt";

		public static void WriteLine(string text)
		{
			if (UsingConsole)
			{
				Console.WriteLine(text);
			}
			if (WriteToDebugFile)
			{
				fileWriteMutex.WaitOne();
				try
				{
					using (var sw = File.AppendText(logFile))
					{
						// Only WriteLine adds a DateTime.Now prefix, in the current culture's
						// format, and only in the file. Write appends raw text, so a Write
						// followed by a WriteLine puts the timestamp in the middle of the line.
						text = DateTime.Now + " " + text;
						sw.WriteLine(text);
					}
				}
				finally
				{
					fileWriteMutex.ReleaseMutex();
				}
			}
		}

		public static void Write(string text)
		{
			if (UsingConsole)
			{
				Console.Write(text);
			}
			if (WriteToDebugFile)
			{
				fileWriteMutex.WaitOne();
				try
				{
					using (var sw = File.AppendText(logFile))
					{
						sw.Write(text);
					}
				}
				finally
				{
					fileWriteMutex.ReleaseMutex();
				}
			}
		}
	}
}
