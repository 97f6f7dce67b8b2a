/*
 * Plays one remote player's actions back in order, one at a time. Update starts the next queued
 * action when none is executing and passes the running one the seconds since it started. A
 * finished action gets its final state applied before the next is dequeued.
 * RemotePlayerCollectionView creates and registers each view, pauses or resumes its queue
 * according to the shared lock, and calls the snap methods to jump straight to final states. The
 * view calls back into that collection for lock requests and disposal.
 */
using System.Collections.Generic;
using BoardKings.Avatars;
using UnityEngine;
using MideRel.Logs;
using BoardKings.Player.Remote.ActionQueue;
using BoardKings.Player.Base;
using MideRel.Extensions;

namespace BoardKings.Player.Remote
{
    /// <summary>
    /// Represents the visual state of a replicated player in the game. Handles updates for the player
    /// by tweening visually to the target state.
    /// </summary>
    public class RemotePlayerView : BasePlayerView
    {
        private const string INSPECTOR_OBJECT_NAME_TEMPLATE = "RemotePlayer({0})";

        public string PublicId { get; private set; }
        public RemotePlayerCollectionView ManagingRemotePlayerCollectionView { get; private set; }

        /// <summary>
        /// Sets the inspector name, id and owning collection; Dispose and the lock requests depend
        /// on the owner set here.
        /// </summary>
        public void OnRegister(string publicId, RemotePlayerCollectionView managingView) {
            name = string.Format(INSPECTOR_OBJECT_NAME_TEMPLATE, publicId);
            PublicId = publicId;
            ManagingRemotePlayerCollectionView = managingView;
        }

        /// <summary>
        /// Resets the view for pooling: the queue is emptied and the current action is dropped
        /// without applying its final state.
        /// </summary>
        public void OnRemove() {
            name = string.Format(INSPECTOR_OBJECT_NAME_TEMPLATE,"<UNASSIGNED>");
            PublicId = null;
            ManagingRemotePlayerCollectionView = null;
            HideJailInstant();
            ClearActionQueue();
            _currentQueueAction = null;
        }

        /// <summary>
        /// Goes through the owning collection so the dictionary entry is removed and the view is
        /// pooled; after OnRemove the owner is null.
        /// </summary>
        public void Dispose(){
            ManagingRemotePlayerCollectionView.DisposeRemotePlayerImmediately(PublicId);
        }

        /// <summary>
        /// The byte arguments are cast to the avatar enums; a null avatar from the provider throws
        /// NotSupportedException.
        /// </summary>
        public void ApplySelfPoolingAvatar(IAvatarsResourceProvider avatarResourceProvider, 
            int avatarId,byte avatarType, byte avatarSize) {

            AvatarType avatarTypeEnum = (AvatarType)avatarType;
            AvatarSizeType avatarSizeTypeEnum = (AvatarSizeType)avatarSize;
            GameObject avatarObject = avatarResourceProvider.GetAvatar(avatarId, avatarTypeEnum,avatarSizeTypeEnum,false);
            if(avatarObject==null) {
                throw new System.NotSupportedException("Avatar "+avatarId+" returns a null object when GetAvatar is called");
            }
            ApplyAvatar(avatarObject);

            // AddOnce runs this once on the next PoolAvatar dispatch, which
            // RevertSelfPoolingAvatar triggers, returning the object to the provider under the
            // same avatar id.
            PoolAvatar.AddOnce(delegate(GameObject gameObject) {
                avatarResourceProvider.ReturnAvatar(avatarId, gameObject);
            });
        }

        public void RevertSelfPoolingAvatar() {
            PoolAvatar.Dispatch(AvatarModel);
        }

        public bool IsActionQueuePaused { get; private set; }

        public void PauseActionQueue() {
            IsActionQueuePaused = true;
        }

        public void ResumeActionQueue() {
            IsActionQueuePaused = false;
        }

        private IQueueAction _currentQueueAction;
        private float _lastQueueActionExecutionTime;
        private Queue<IQueueAction> _actionQueue = new Queue<IQueueAction>();

        public void QueueAction(IQueueAction toQueue) {
            _actionQueue.Enqueue(toQueue);
            toQueue.OnEnterQueue(this);
        }

        public void ClearActionQueue() {
            _actionQueue.Clear();
        }

        /// <summary>
        /// Applies final states in FIFO order, starting with the current action, if any.
        /// </summary>
        public void SnapStateToEndOfQueue() {
            FinalizeLastProcessedQueueAction();
            while (_actionQueue.Count > 0) {
                IQueueAction action = _actionQueue.Dequeue();
                action.ApplyFinalState(this);
            }
        }

        /// <summary>
        /// Advances by at most one action per call and ignores the pause flag: a current action is
        /// finalized, otherwise the next is started and finalized at once; the lock-order snap loop
        /// in the collection relies on this.
        /// </summary>
        public void SnapNextQueueAction() {
            if (_currentQueueAction != null) {
                FinalizeLastProcessedQueueAction();
            } else if (_actionQueue.Count > 0) {
                ProcessNextQueueAction();
                FinalizeLastProcessedQueueAction();
            }
            
        }

        public void RequestGlobalQueueLock() {
            ManagingRemotePlayerCollectionView.RequestQueueLock(PublicId);
        }

        public void RequestGlobalQueueRelease() {
            ManagingRemotePlayerCollectionView.RequestQueueRelease(PublicId);
        }

        public int ActionQueueSize {
            get { return _actionQueue.Count; }
        }

        private void Update() {
            if (!IsQueueActionExecuting) {
                AttemptAdvanceActionQueue();
            } else {
                // Elapsed time since the action started: an action started at 10.0 with Time.time
                // at 10.5 receives 0.5.
                _currentQueueAction.Update(this, Time.time - _lastQueueActionExecutionTime);
            }
        }

        private void AttemptAdvanceActionQueue() {
            FinalizeLastProcessedQueueAction();
            // Pausing only stops new actions from starting; the running action still updates and
            // is finalized as usual.
            if (_actionQueue.Count>0 && !IsActionQueuePaused) {
                ProcessNextQueueAction();
            }
        }

        private void FinalizeLastProcessedQueueAction() {
            if (_currentQueueAction != null) {
                _currentQueueAction.ApplyFinalState(this);
                _currentQueueAction = null;
            }
        }

        private void ProcessNextQueueAction() {
            _currentQueueAction = _actionQueue.Dequeue();
            JalsaVio.Log(this+": Processing next queue action: "+_currentQueueAction.GetType());
            _lastQueueActionExecutionTime = Time.time;
            _currentQueueAction.OnExecute(this);
        }

        /// <summary>
        /// Once the current action stops reporting IsExecuting, the next Update finalizes it and
        /// may start another.
        /// </summary>
        private bool IsQueueActionExecuting {
            get { return _currentQueueAction != null && _currentQueueAction.IsExecuting; }
        }

        public override string ToString()
        {
            return string.Format("[RemotePlayerView(PublicId={0})]", PublicId);
        }
    }
}
