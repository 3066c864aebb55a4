/*
 * Top-level PLC coordinator. Unless the main window reports a servo setup, it creates Definitions
 * and passes them to both a configuration manager and an error reporter. Otherwise all three stay
 * null.
 */
using Wizard.Plc.Configuration;
namespace Wizard.Plc
{
    public class Manager
    {
        #region Members

        private readonly ErrorReporter errorReporter;

        #endregion Members

        #region Constructors

        public Manager()
        {
            if (MainWindow.mainWindow.IsServo == false)
            {
                Definitions = new Definitions();
                Configuration = new Configuration.Manager(Definitions);

                errorReporter = new ErrorReporter(Definitions);
            }
            else
            {
                Definitions = null;
                Configuration = null;
                errorReporter = null;
            }
        }

        #endregion Constructors

        #region Properties

        public Configuration.Manager Configuration { get; set; }
        public Definitions Definitions { get; set; }
        /// <summary>
        /// Each read runs the reporter and displays its result, so reading it has a visible side
        /// effect.
        /// </summary>
        public bool HasErrors { get { return RunErrorReporter(); } }

        #endregion Properties

        #region Public methods

        private bool RunErrorReporter()
        {
            errorReporter.RunAndDisplay();
            return errorReporter.HasErrors;
        }

        /// <summary>
        /// Building must run first, because Writer takes its region content from the builder.
        /// Compilation runs last, after the files are written.
        /// </summary>
        public void Save()
        {
            var builder = new Build.Manager(Definitions, Configuration);
            builder.Run();

            var plcWriter = new Writer(builder);
            plcWriter.Run();

            var plcCompiler = new Compiler();
            plcCompiler.Run();
        }

        #endregion Public methods
    }
}
