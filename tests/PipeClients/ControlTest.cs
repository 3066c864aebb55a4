using System;
using System.Globalization;
using System.IO;
using System.Threading;
using ControlStandIn;
using Xunit;

namespace Tests.PipeClients
{
    // The clients' pipe names are fixed, and their jobs change the process's current directory: these tests run alone.
    [CollectionDefinition("control", DisableParallelization = true)]
    public class ControlCollection
    {
    }

    /// <summary>
    /// A fresh control stand-in for each test, working in a scratch directory.
    /// </summary>
    public abstract class ControlTest : IDisposable
    {
        protected readonly ControlServer Server = new ControlServer();
        readonly string directory = Environment.CurrentDirectory;
        readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;

        protected ControlTest()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Server.WorkingDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            Server.Start();
        }

        public void Dispose()
        {
            Server.Stop();
            Environment.CurrentDirectory = directory;
            Thread.CurrentThread.CurrentCulture = culture;
            Directory.Delete(Server.WorkingDirectory, true);
        }
    }
}
