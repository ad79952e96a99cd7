using System;

namespace Df.Framework.Common
{
    /// <summary>
    /// Result of a write: whether it succeeded, the rows it touched, and on failure the message
    /// and the exception.
    /// </summary>
    public class OperationStatus
    {
        public bool Status { get; set; }
        public int RecordsAffected { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }

        public static OperationStatus CreateFromException(string message, Exception ex)
        {
            return new OperationStatus() { Status = false, Message = message, Exception = ex };
        }
    }
}
