/*
 * Hands out programmer URI candidates one at a time, like an enumerator. Reset takes a fresh list
 * from the preferences, and MoveNext and Current walk it.
 */
using System;
using System.Collections.Generic;
using Brilavel.EsuControl.Core.Application;

namespace Brilavel.EsuControl.Core.Communication.Discovery
{
    /// <summary>
    /// Walks the programmer URIs of the preferences as they were at the last Reset.
    /// </summary>
    public class ProgrammerProbingUriProvider : IProgrammerUriCandidateProvider
    {
        private readonly IAppPreferencesManager _preferencesManager;
        private IList<string> _candidates = new string[0];
        private int _position = -1;

        public ProgrammerProbingUriProvider(IAppPreferencesManager preferencesManager)
        {
            if (preferencesManager == null)
                throw new ArgumentNullException("preferencesManager");

            _preferencesManager = preferencesManager;
        }

        public string Current
        {
            get
            {
                // Before the first MoveNext, before any Reset (when the list is empty), or after
                // the end, there is no candidate, so this throws.
                if (_position < 0 || _position >= _candidates.Count)
                    throw new InvalidOperationException("No current candidate.");

                return _candidates[_position];
            }
        }

        public bool MoveNext()
        {
            // The position stops at Count, so extra calls after the end keep returning false.
            if (_position < _candidates.Count)
                _position++;

            return _position < _candidates.Count;
        }

        public void Reset()
        {
            // A Reset is needed to see changed preferences; the list is not reread while walking.
            _candidates = _preferencesManager.GenerateProgrammerUriList();
            _position = -1;
        }
    }
}
