/*
 * The outcome of a parse or conversion: failed or not, plus the messages gathered on the way. A
 * success that carries messages has warnings (a member that could not be read, for instance).
 */
using System;
using System.Collections.Generic;

namespace DRATEREX.Base.FullSerializer {
    public struct fsResult {
        private bool _failed;
        private List<string> _messages;

        public static readonly fsResult Success = new fsResult();

        public static fsResult Fail(string message) {
            return new fsResult { _failed = true, _messages = new List<string> { message } };
        }

        public bool Failed { get { return _failed; } }
        public bool Succeeded { get { return !_failed; } }
        private IEnumerable<string> Messages { get { return _messages ?? new List<string>(); } }

        /// <summary>
        /// Takes over the other result's messages but not its failure.
        /// </summary>
        public void AddMessages(fsResult other) {
            if (other._messages == null) return;
            _messages = new List<string>(Messages);
            _messages.AddRange(other._messages);
        }

        public static fsResult operator +(fsResult a, fsResult b) {
            a.AddMessages(b);
            a._failed |= b._failed;
            return a;
        }

        public void AssertSuccessWithoutWarnings() {
            if (_failed || _messages != null && _messages.Count > 0)
                throw new Exception((_failed ? "Failed: " : "Warnings: ") + string.Join("\n", Messages));
        }
    }
}
