/*
 * Top-level PLC coordinator that creates one Definitions instance and shares it with the
 * configuration manager and the error reporter. Save runs the build, the writer and the compiler
 * in that fixed order.
 */
using Wizard.Plc.Configuration;

namespace Wizard.Plc
{
    public class Manager
    {
        private readonly ErrorReporter errorReporter;
        // ------------------------------------------------------------------------------------------

        public Manager()
        {
            Definitions = new Definitions();
            Configuration = new Configuration.Manager(Definitions);
            errorReporter = new ErrorReporter(Definitions);
        }

        // ------------------------------------------------------------------------------------------

        public Configuration.Manager Configuration { get; set; }
        public Definitions Definitions { get; set; }
        /// <summary>
        /// Each read reruns the reporter, which also displays its results, so checking this
        /// property has visible side effects.
        /// </summary>
        public bool HasErrors => RunErrorReporter();
        // ------------------------------------------------------------------------------------------
        private bool RunErrorReporter()
        {
            errorReporter.RunAndDisplay();
            return errorReporter.HasErrors;
        }
        public void Save()
        {
            // The writer takes its region content from this builder, so the build must finish
            // before writing, and compilation comes last, after the files are on disk.
            Build.Manager builder = new Build.Manager(Definitions, Configuration);
            builder.Run();

            Writer writer = new Writer(builder);
            writer.Run();

            Compiler compiler = new Compiler();
            compiler.Run();
       }
    }
}
