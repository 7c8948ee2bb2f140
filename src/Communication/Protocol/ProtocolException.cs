/*
 * Signals protocol errors as a CoreException subtype, so handlers for CoreException also catch it;
 * the constructors pass the message and inner exception through unchanged.
 */
using System;
using Brilavel.EsuControl.Core.Common;

namespace Brilavel.EsuControl.Core.Communication.Protocol
{
    public class ProtocolException : CoreException
    {
        #region Constructors

        public ProtocolException()
        { }

        public ProtocolException(string message) : base(message)
        { }

        public ProtocolException(string message, Exception inner) : base(message, inner)
        { }

        #endregion
    }
}
