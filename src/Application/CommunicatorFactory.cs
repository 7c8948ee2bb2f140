/*
 * Builds the communicator pair for one connection. The programmer's communicator gets a
 * transmitter made from the URI and a new client on top of it. The outlet's communicator is built
 * from an existing programmer communicator, so both talk over the same client. The four
 * dependencies are container-supplied factory delegates, which the constructor checks for null and
 * keeps.
 */
using System;
using Brilavel.EsuControl.Core.Communication.Client;
using Brilavel.EsuControl.Core.Communication.Communicator;
using Brilavel.EsuControl.Core.Communication.Transmitter;

namespace Brilavel.EsuControl.Core.Application
{
    /// <summary>
    /// Builds the communicators through the container: the programmer's on a new client, the
    /// outlet's on the programmer's client, since the outlet is reached through the programmer.
    /// </summary>
    public class CommunicatorFactory : ICommunicatorFactory
    {
        private readonly ITransmitterFactory _transmitterFactory;
        private readonly Func<ITransmitter, IProgrammerClient> _createClient;
        private readonly Func<Swp50Client, IProgrammerCommunicator> _createProgrammerCommunicator;
        private readonly Func<DeviceCommunicator, IOutletCommunicator> _createOutletCommunicator;

        public CommunicatorFactory(ITransmitterFactory transmitterFactory, Func<ITransmitter, IProgrammerClient> createClient, Func<Swp50Client, IProgrammerCommunicator> createProgrammerCommunicator, Func<DeviceCommunicator, IOutletCommunicator> createOutletCommunicator)
        {
            if (transmitterFactory == null)
                throw new ArgumentNullException("transmitterFactory");
            if (createClient == null)
                throw new ArgumentNullException("createClient");
            if (createProgrammerCommunicator == null)
                throw new ArgumentNullException("createProgrammerCommunicator");
            if (createOutletCommunicator == null)
                throw new ArgumentNullException("createOutletCommunicator");

            _transmitterFactory = transmitterFactory;
            _createClient = createClient;
            _createProgrammerCommunicator = createProgrammerCommunicator;
            _createOutletCommunicator = createOutletCommunicator;
        }

        /// <summary>
        /// Each call creates a new transmitter and client for the URI, so calling twice for one URI
        /// gives two independent connections.
        /// </summary>
        public IProgrammerCommunicator CreateProgrammerCommunicator(string uri)
        {
            // The client is registered as its interfaces only; the communicator needs both.
            Swp50Client client = (Swp50Client)_createClient(_transmitterFactory.CreateTransmitterFromUri(uri));
            // The container delegate builds the programmer communicator on the concrete client,
            // and that communicator owns the client from then on.
            return _createProgrammerCommunicator(client);
        }

        public IOutletCommunicator CreateOutletCommunicator(IProgrammerCommunicator programmerCommunicator)
        {
            if (programmerCommunicator == null)
                throw new ArgumentNullException("programmerCommunicator");

            // The cast expects the communicator returned by CreateProgrammerCommunicator; any
            // other implementation of the interface throws InvalidCastException here. The outlet
            // communicator reuses that communicator's client.
            return _createOutletCommunicator((DeviceCommunicator)programmerCommunicator);
        }
    }
}
