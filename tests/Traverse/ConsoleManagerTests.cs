/*
 * A directory named RestartModeLog.txt inside a temporary working directory makes the first log
 * append throw. Once that directory is removed, a write from another thread must finish within
 * five seconds and land in the file, so a failed append must not leave the logger stuck. The
 * "CurrentDirectory" collection keeps this test away from others that change the working
 * directory.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Traverse;
using Xunit;

namespace Tests.Traverse
{
    [Collection("CurrentDirectory")]
    public class ConsoleManagerTests
    {
        [Fact]
        public void LogFile_AfterAFailedAppend_OtherThreadsStillWrite()
        {
            string old = Environment.CurrentDirectory, dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "RestartModeLog.txt"));
            Environment.CurrentDirectory = dir;
            ConsoleManager.WriteToDebugFile = true;
            try
            {
                Assert.ThrowsAny<Exception>(() => ConsoleManager.WriteLine("locked"));
                Directory.Delete("RestartModeLog.txt");
                Assert.True(Task.Run(() => ConsoleManager.WriteLine("free")).Wait(5000));
                Assert.EndsWith(" free", File.ReadAllText("RestartModeLog.txt").TrimEnd());
            }
            finally
            {
                // The static flag and working directory are restored before the temporary tree is
                // deleted.
                ConsoleManager.WriteToDebugFile = false;
                Environment.CurrentDirectory = old;
                Directory.Delete(dir, true);
            }
        }
    }
}
