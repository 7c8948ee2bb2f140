namespace Brilavel.EsuControl.Core.Communication.Protocol
{
    /// <summary>
    /// A response whose state is not OK.
    /// </summary>
    public class ResponseException : ProtocolException
    {
        public ResponseException(string message, ResponseState state)
            : base(message)
        {
            Response = state;
        }

        public ResponseState Response { get; private set; }
    }
}
