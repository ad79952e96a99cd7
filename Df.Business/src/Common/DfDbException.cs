using System;

namespace Df.Framework.Common
{
    /// <summary>
    /// A database error, wrapping the exception that caused it.
    /// </summary>
    public class DfDbException : Exception
    {
        public DfDbException(Exception innerException) : base(innerException.Message, innerException)
        {
        }
    }
}
