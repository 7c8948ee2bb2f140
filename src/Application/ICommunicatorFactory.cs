/*
 * Creates a programmer communicator from a URI string, and an outlet communicator built from an
 * existing programmer communicator.
 */
namespace Brilavel.EsuControl.Core.Application
{
    using Communication.Communicator;

    public interface ICommunicatorFactory
    {
        IProgrammerCommunicator CreateProgrammerCommunicator(string uri);
        IOutletCommunicator CreateOutletCommunicator(IProgrammerCommunicator programmerCommunicator);
    }
}
