/*
 * Exception type for this library's core errors, offering the three standard Exception
 * constructors.
 */
using System;

namespace Brilavel.EsuControl.Core
{
    public class CoreException : Exception
    {
        public CoreException()
            : base()
        {
        }

        public CoreException(string message)
            : base(message)
        {
        }

        public CoreException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
