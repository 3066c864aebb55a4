/*
 * Holds axis indices, file names and the system directory path, plus an extension method that
 * turns an axis index into its letter.
 */
namespace Traverse
{
	public static class Constants
	{
		public const int TempJobReadLength = 8;

		public const int AxisLabelsCount = 9;

		public const int XAxis = 0, YAxis = 1, ZAxis = 2, AAxis = 3, BAxis = 4, CAxis = 5, UAxis = 6, VAxis = 7, WAxis = 8;

		/// <summary>
		/// Computed once, at type initialization, from the current directory with a trailing
		/// backslash, so later changes to the working directory do not update it.
		/// </summary>
		public static string Directory = System.Environment.CurrentDirectory + "\\system\\";

		public const string TorchCheckMacro = "torch_check_macro.cnc";

		public const string NoJobLoaded = "ncfiles\\no_job_loaded.cnc";

		public const string BeginNoJobLoaded = "ncfiles\\NO_JOB_LOADED.cnc";

		public const string TempJob = "forward_reverse.cnc";

		public const string ForwardJob = "forward.fwd";

		public const string ReverseJob = "reverse.rev";

		public const string ResumeJob = "resume_job.rsm";

		public const string RecoveryJob = "resume_recovery.cnc";

		public const string BlacklistFile = "RestartIgnoreList.txt";

		public const string SettingsFile = "RestartSettings.xml";

		/// <summary>
		/// Indices 0 to 8 map to X, Y, Z, A, B, C, U, V and W, so 6.ToAxis() gives "U". Any other
		/// value, including negatives, gives an empty string.
		/// </summary>
		public static string ToAxis(this int number)
		{
			switch (number)
			{
				case XAxis: return "X";
				case YAxis: return "Y";
				case ZAxis: return "Z";
				case AAxis: return "A";
				case BAxis: return "B";
				case CAxis: return "C";
				case UAxis: return "U";
				case VAxis: return "V";
				case WAxis: return "W";

				default: return "";
			}
		}
	}
}
