namespace Brilavel.EsuControl.Core.Communication.Communicator
{
    // PLACEHOLDER: replaced by its real implementation.
    public class DeviceCommunicator
    {
    }
}
