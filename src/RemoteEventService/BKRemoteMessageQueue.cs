/*
 * Puts remote message envelopes back into sequence order and releases them in consecutive runs
 * through MessagesDispatched. The first envelope after Clear is dispatched at once and becomes the
 * base. A later envelope is dispatched directly if it is the next number and nothing is waiting;
 * otherwise it is stored until every earlier number has arrived or been marked as skipped.
 * Dispatch happens synchronously inside EnqueueMessage or SkipSequenceNumber, and
 * GetMissingSequenceNumbers reports the current gaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.RemoteEventService.Messages.Players;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.RemoteEventService
{
    public class BKRemoteMessageQueue
    {
        private const string LOGGER_PREFIX = "RemoteMessageQueue";

        /// <summary>
        /// Highest number dispatched or skipped past; it only has meaning once the queue is
        /// initialized, which is why the getter returns null before that.
        /// </summary>
        private long _lastDispatchedSequenceNumber;

        /// <summary>
        /// Envelopes waiting for earlier numbers, keyed by sequence; null from Clear until the
        /// first envelope arrives, which is why QueueSize checks for null.
        /// </summary>
        private Dictionary<long, MessageEnvelope> _queuedMessages;

        /// <summary>
        /// Numbers that will not arrive and must be passed over; they are kept across Initialize
        /// and removed only by Clear or when consumed.
        /// </summary>
        private HashSet<long> _skipSequenceNumbers;

        private bool _isInitialized;

        public event Action<List<MessageEnvelope>> MessagesDispatched;

        public BKRemoteMessageQueue()
        {
            _skipSequenceNumbers = new HashSet<long>();
            Clear();
        }

        public void Clear()
        {
            _queuedMessages = null;
            _lastDispatchedSequenceNumber = -100L;
            _skipSequenceNumbers.Clear();
            _isInitialized = false;
        }

        public long?  LastDispatchedSequenceNumber
        {
            get
            {
                if (!_isInitialized)
                {
                    return null;
                }

                return _lastDispatchedSequenceNumber;
            }
        }

        /// <summary>
        /// Before the first envelope, the number is only recorded; after it, any queued run that
        /// this number unblocks is dispatched. With nothing queued, the number stays recorded and
        /// is consumed later.
        /// </summary>
        public bool SkipSequenceNumber(long sequenceNumber)
        {
            _skipSequenceNumbers.Add(sequenceNumber);
            if (!_isInitialized)
            {
                return false;
            }
            var dispatchableMessages = ExtractSequentialMessagesForDispatch();
            if (dispatchableMessages.Count > 0)
            {
                MessagesDispatched.SafeInvoke(dispatchableMessages);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// The first envelope sets the base and is dispatched without any checks. Numbers at or
        /// below the last dispatched one are rejected, and a duplicate of a queued number replaces
        /// the stored envelope.
        /// </summary>
        public bool EnqueueMessage(MessageEnvelope message)
        {
            if (!_isInitialized)
            {
                Initialize(message.SequenceNumber);
                MessagesDispatched.SafeInvoke(new List<MessageEnvelope> { message });
                return true;
            }

            if (message.SequenceNumber <= _lastDispatchedSequenceNumber)
            {
                JalsaVio.Log("Cannot queue a message with a lesser sequence", LogLevelType.Warn);
                return false;
            }
            else if (message.SequenceNumber == _lastDispatchedSequenceNumber + 1 && _queuedMessages.Count == 0)
            {
                // This shortcut applies only when nothing is waiting; otherwise the queued
                // envelopes must be released in order together with this one.
                _lastDispatchedSequenceNumber = message.SequenceNumber;
                MessagesDispatched.SafeInvoke(new List<MessageEnvelope> { message });
                return true;
            }
            else
            {
                // For example, with 5 dispatched, storing 7 leaves it waiting, and then 6 arrives,
                // is stored too, and releases [6, 7] in one call.
                _queuedMessages[message.SequenceNumber] = message;           
                var dispatchableMessages = ExtractSequentialMessagesForDispatch();
                if (dispatchableMessages.Count > 0)
                {                        
                    MessagesDispatched.SafeInvoke(dispatchableMessages);
                    return true;
                }
                return false;
            }
        }

        public int QueueSize
        {
            get { return _queuedMessages == null ? 0 : _queuedMessages.Count; }
        }

        /// <summary>
        /// Lists the numbers from just after the last dispatched one up to the highest queued one,
        /// leaving out queued and skipped numbers; with 5 dispatched, 8 queued and 6 skipped, the
        /// result is [7].
        /// </summary>
        public List<long> GetMissingSequenceNumbers()
        {
            var missingSequeceNumbers = new List<long>();
            if (!_isInitialized)
            {
                return missingSequeceNumbers;
            }

            var firstExpectedSequenceNumber = _lastDispatchedSequenceNumber + 1;
            // Upper bound is the highest queued number; with nothing queued there is no gap.
            if (QueueSize == 0)
            {
                return missingSequeceNumbers;
            }
            var lastExpectedSequenceNumber = _queuedMessages.Keys.Max();

            for (long expectedSequenceNumber = firstExpectedSequenceNumber; expectedSequenceNumber <= lastExpectedSequenceNumber; ++expectedSequenceNumber)
            {
                if (_skipSequenceNumbers.Contains(expectedSequenceNumber))
                {
                    continue;
                }
                if (_queuedMessages.ContainsKey(expectedSequenceNumber))
                {
                    continue;
                }
                missingSequeceNumbers.Add(expectedSequenceNumber);
            }
            return missingSequeceNumbers;
        }

        /// <summary>
        /// The given number counts as already dispatched; skips recorded before this point are
        /// kept.
        /// </summary>
        private void Initialize(int baseSequenceNumber)
        {
            _lastDispatchedSequenceNumber = baseSequenceNumber;
            _queuedMessages = new Dictionary<long, MessageEnvelope>();
            _isInitialized = true;
        }

        /// <summary>
        /// Walks forward from the last dispatched number, consuming skips and taking queued
        /// envelopes, and stops at the first number that is neither. For example, with 5
        /// dispatched, 7 and 8 queued and 6 skipped, the bound is 5+2+1 = 8: 6 is passed over, 7
        /// and 8 are returned, and the last dispatched number becomes 8.
        /// </summary>
        private List<MessageEnvelope> ExtractSequentialMessagesForDispatch()
        {                        
            var dispatchableMessages = new List<MessageEnvelope>();            
            if (_queuedMessages.Count == 0)
            {
                return dispatchableMessages;
            }
            var firstExpectedSequenceNumber = _lastDispatchedSequenceNumber + 1;
            // Bound counts queued and skipped numbers; a skip recorded beyond it stays in the set
            // for a later pass.
            var lastExpectedSqeuenceNumber = _lastDispatchedSequenceNumber + QueueSize + _skipSequenceNumbers.Count;

            for (long expectedSequenceNumber = firstExpectedSequenceNumber; expectedSequenceNumber <= lastExpectedSqeuenceNumber; ++expectedSequenceNumber)
            {
                if (_skipSequenceNumbers.Contains(expectedSequenceNumber))
                {                    
                    _skipSequenceNumbers.Remove(expectedSequenceNumber);
                    _lastDispatchedSequenceNumber = expectedSequenceNumber;
                    continue;
                }
                MessageEnvelope messageEnvelope;
                if (!_queuedMessages.TryGetValue(expectedSequenceNumber, out messageEnvelope))
                {
                    JalsaVio.Log("Stopped extracting messages: Missing sequence: " + expectedSequenceNumber, LogLevelType.Warn);
                    return dispatchableMessages;
                }
                dispatchableMessages.Add(messageEnvelope);
                _queuedMessages.Remove(expectedSequenceNumber);
                _lastDispatchedSequenceNumber = expectedSequenceNumber;
            }
            return dispatchableMessages;            
        }                
    }
}
