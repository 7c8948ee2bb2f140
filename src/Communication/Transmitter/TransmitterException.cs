/*
 * Declares an exception type deriving from CoreException, so any catch of CoreException also
 * catches it.
 */
namespace Brilavel.EsuControl.Core.Communication.Transmitter
{
	public class TransmitterException : CoreException
	{
		public TransmitterException ()
		{
		}

		public TransmitterException (string message)
			: base (message)
		{
		}

		public TransmitterException (string message, System.Exception inner)
			: base (message, inner)
		{
		}
	}
}
