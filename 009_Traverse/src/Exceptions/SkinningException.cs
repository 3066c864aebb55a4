/*
 * Base exception for skinning failures that may carry a ReturnCode.
 */
using static MivoLor.CNCPipe;
using System;

namespace Traverse.Exceptions
{
    public class SkinningException : Exception
    {
        /// <summary>
        /// Nullable because the two constructors without a return code leave it null, so readers
        /// must check HasValue first.
        /// </summary>
        public ReturnCode? ReturnCode;

        public SkinningException() { this.ReturnCode = null; }

        public SkinningException(string message) : base(message) { this.ReturnCode = null; }

        public SkinningException(ReturnCode returnCode)
        {
            this.ReturnCode = returnCode;
        }

        public SkinningException(ReturnCode returnCode, string message) : base(message)
        {
            this.ReturnCode = returnCode;
        }
    }
}
