/*
 * Exception for a failed skinning event; it adds an integer event code to the return code and
 * optional message kept by SkinningException.
 */
using static MivoLor.CNCPipe;

namespace Traverse.Exceptions
{
    class SkinEventException : SkinningException
    {
        /// <summary>
        /// Set by both constructors and never null.
        /// </summary>
        public int EventCode;

        public SkinEventException(int eventCode, ReturnCode returnCode) : base(returnCode)
        {
            this.EventCode = eventCode;
        }

        public SkinEventException(int eventCode, ReturnCode returnCode, string message) : base(returnCode, message)
        {
            this.EventCode = eventCode;
        }
    }
}
