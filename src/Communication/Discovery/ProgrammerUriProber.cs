/*
 * Finds which candidate URI has a programmer behind it. Each discovery runs on the thread pool and
 * takes one snapshot of the candidate list. It then probes each URI by opening a transmitter and
 * reading the programmer type, in rounds separated by a pause. The first URI that answers is
 * returned. Cancellation aborts a probe in progress by disposing its transmitter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Brilavel.EsuControl.Core.Communication.Client;
using Brilavel.EsuControl.Core.Communication.Transmitter;

namespace Brilavel.EsuControl.Core.Communication.Discovery
{
    /// <summary>
    /// Finds the programmer by asking each candidate URI for the programmer's type.
    /// </summary>
    public class ProgrammerUriProber : IProgrammerDiscovery
    {
        /// <summary>
        /// Pause between two rounds over the candidates, so that refused connections are not
        /// retried in a tight loop.
        /// </summary>
        private const int _roundPause = 500;

        private readonly IProgrammerUriCandidateProvider _candidateProvider;
        private readonly ITransmitterFactory _transmitterFactory;

        public ProgrammerUriProber(IProgrammerUriCandidateProvider candidateProvider, ITransmitterFactory transmitterFactory)
        {
            if (candidateProvider == null)
                throw new ArgumentNullException("candidateProvider");
            if (transmitterFactory == null)
                throw new ArgumentNullException("transmitterFactory");

            _candidateProvider = candidateProvider;
            _transmitterFactory = transmitterFactory;
        }

        /// <summary>
        /// Tries the candidates in order, again and again until timeout ms have passed (0: each
        /// once), and returns the first that answers.
        /// </summary>
        public Task<string> DiscoverProgrammerUriAsync(CancellationToken cancellationToken, int timeout = 0)
        {
            return Task.Run(() => Discover(cancellationToken, timeout), cancellationToken);
        }

        private string Discover(CancellationToken cancellationToken, int timeout)
        {
            List<string> candidates = new List<string>();
            // Reset rereads the preferences, so each discovery uses the list as it is now.
            _candidateProvider.Reset();
            while (_candidateProvider.MoveNext())
                candidates.Add(_candidateProvider.Current);

            Stopwatch stopwatch = Stopwatch.StartNew();
            // A round always runs at least once. Another starts only if there are candidates, the
            // elapsed time plus the 500 ms pause stays under the timeout, and the pause ends
            // without cancellation. For example, with a timeout of 3000, a first round that took
            // 2600 ms gives 3100, so no second round runs.
            do
            {
                foreach (string uri in candidates)
                {
                    bool answered = Probe(uri, cancellationToken);
                    cancellationToken.ThrowIfCancellationRequested();
                    if (answered)
                        return uri;
                }
            }
            while (candidates.Count > 0 && stopwatch.ElapsedMilliseconds + _roundPause < timeout && !cancellationToken.WaitHandle.WaitOne(_roundPause));

            // Cancellation during the last pause is reported as cancellation rather than as no
            // answer.
            cancellationToken.ThrowIfCancellationRequested();
            throw new TransmitterException("No programmer answered.");
        }

        private bool Probe(string uri, CancellationToken cancellationToken)
        {
            try
            {
                // Registering Dispose means cancellation closes the transmitter, so a read that is
                // waiting ends at once. The next ThrowIfCancellationRequested in Discover then
                // reports that ending as cancellation.
                using (ITransmitter transmitter = _transmitterFactory.CreateTransmitterFromUri(uri))
                using (cancellationToken.Register(transmitter.Dispose))
                {
                    // Any programmer-type answer counts; the value itself is not used.
                    new Swp50Client(transmitter).ReadProgrammerType();
                    return true;
                }
            }
            catch (CoreException)
            {
                // A CoreException from creating the transmitter or reading counts as no answer,
                // and discovery moves on to the next URI.
                return false;
            }
        }
    }
}
