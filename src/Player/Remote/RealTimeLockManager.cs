/*
 * Tracks which player holds the lock that pauses the real-time action queue. Each RequestLock
 * borrows a token from QueueTokenManager and records the requesting player against it, so several
 * locks can be outstanding at once. The current locker is whichever player owns the token that the
 * token manager reports as next to return. Only that player can Unlock. Each unlock restarts the
 * hold timer for the next holder, and returning the last token raises AllLocksCleared.
 * ForceCurrentLockRelease unlocks the current holder whoever calls it.
 */
using System;
using System.Collections.Generic;
using BoardKings.Utils.Tokens;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Player.Remote
{
    public class RealTimeLockManager
    {
        private const string LOGGER_PREFIX = "RealTimeLockManager";

        /// <summary>
        /// Time.time at which the current holder's lock started. It is set when the first lock is
        /// taken and reset whenever an unlock leaves other locks outstanding.
        /// </summary>
        private float _currentHolderLockTime;
        private readonly QueueTokenManager _pauseActionQueueTokens = new QueueTokenManager();

        /// <summary>
        /// Maps each borrowed token to its player. The same player appears once per lock it has
        /// requested.
        /// </summary>
        private readonly Dictionary<string, string> _playerIdByLockToken = new Dictionary<string, string>();

        public event Action AllLocksCleared;

        public void RequestLock(string playerId)
        {
            // Only the first lock starts the timer. Further requests while locked leave it
            // untouched.
            if (!IsLocked)
            {
                _currentHolderLockTime = Time.time;
            }

            string borrowedToken = _pauseActionQueueTokens.GetToken();
            _playerIdByLockToken[borrowedToken] = playerId;

            JalsaVio.Log("RealTimeLocker: " + playerId + " locked (" + borrowedToken + ")");
        }

        public bool IsCurrentLocker(string playerId)
        {
            // FindCurrentLocker returns null when unlocked, so while unlocked any non-null id gets
            // false.
            return playerId == FindCurrentLocker();
        }

        public bool IsLocked
        {
            get { return _pauseActionQueueTokens.BorrowedTokenCount > 0; }
        }

        public float CurrentLockDuration()
        {
            if (!IsLocked)
            {
                return Time.time;
            }

            // A lock timed from 10.0 and checked at 12.5 gives 2.5 seconds.
            float lockedDuration = Time.time - _currentHolderLockTime;
            return lockedDuration;
        }

        public void ForceCurrentLockRelease()
        {
            if (!IsLocked)
            {
                JalsaVio.Log("RealTimeLocker: Cannot force unlock when there are no current lock tokens", LogLevelType.Error);
                return;
            }

            string currentLocker = FindCurrentLocker();
            // A token that is next to return but missing from the map throws rather than being
            // skipped.
            if (string.IsNullOrEmpty(currentLocker))
            {
                throw new InvalidOperationException("RealTimeLocker: Cannot locate current locker");
            }

            JalsaVio.Log("RealTimeLocker: Forcing unlock: " + currentLocker, LogLevelType.Warn);

            Unlock(currentLocker);
        }

        public bool Unlock(string playerId)
        {
            // An empty id is rejected the same way as null.
            if (string.IsNullOrEmpty(playerId)) throw new NotSupportedException("RealTimeLocker: PlayerId cannot be null");
            if (!IsLocked) return false;

            // A player whose token is not next to return is refused, even if that player holds a
            // lock.
            if (!IsCurrentLocker(playerId))
            {
                JalsaVio.Log("RealTimeLocker: Player not allowed to unlock the queue: " + playerId, LogLevelType.Error);
                return false;
            }

            float lockedDuration = CurrentLockDuration();

            // The token must be both mapped to this player and next to return.
            string takeBackToken = FindCurrentLockToken(playerId);
            if (string.IsNullOrEmpty(takeBackToken))
            {
                JalsaVio.Log("RealTimeLocker: Player not allowed to unlock the queue, token mismatch: " + playerId, LogLevelType.Error);
                return false;
            }

            // The token is returned and its mapping removed together, keeping IsLocked and
            // FindCurrentLocker consistent.
            _pauseActionQueueTokens.ReturnToken(takeBackToken);
            _playerIdByLockToken.Remove(takeBackToken);

            JalsaVio.Log("RealTimeLocker: " + playerId + " Unlocked after " + lockedDuration + " seconds (" + takeBackToken + ")");

            // If A's lock timed from 10 is released at 15, the next holder's duration counts from
            // 15, not from when that player requested its lock.
            if (IsLocked)
            {
                _currentHolderLockTime = Time.time;
            }
            else
            {
                // Raised only when this unlock returned the last borrowed token.
                AllLocksCleared.SafeInvoke();
            }

            return true;
        }

        private string FindCurrentLockToken(string playerId)
        {
            // Scans all outstanding locks. Dictionary order does not matter, because the token
            // manager decides which token is next to return.
            foreach (var playerIdByToken in _playerIdByLockToken)
            {
                string token = playerIdByToken.Key;

                if (playerIdByToken.Value == playerId && _pauseActionQueueTokens.IsNextTokenToReturn(token))
                {
                    return token;
                }
            }

            return null;
        }

        private string FindCurrentLocker()
        {
            foreach (var playerIdByToken in _playerIdByLockToken)
            {
                string currentToken = playerIdByToken.Key;
                // Only the player tied to the next token to return counts as the current locker.
                if (_pauseActionQueueTokens.IsNextTokenToReturn(currentToken))
                {
                    return playerIdByToken.Value;
                }
            }

            return null;
        }

    }
}
