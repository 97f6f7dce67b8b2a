/*
 * Runs queued post-login items one after another: RunSequence dequeues an item, subscribes to its
 * Done event and calls Run; the Done handler unsubscribes, clears the current item and calls
 * RunSequence again until the queue is empty. PendingSequenceItems counts queued items plus any
 * running one; null items are dropped. RunSequence does not check for a running item.
 */
using System.Collections.Generic;
using strange.extensions.context.api;
using UnityEngine;

namespace BoardKings.Game.StartupSequence
{
    public class PostLoginSequencer : IPostLoginSequencer
    {
        public int PendingSequenceItems { get { return _sequenceQueue.Count + (_currentItem != null ? 1 : 0); } }

        public void AddToSequence(IPostLoginSequenceItem sequenceItem)
        {
            if(sequenceItem == null)
                return;

            _sequenceQueue.Enqueue(sequenceItem);
        }

        public void RunSequence()
        {
            if (_sequenceQueue.Count == 0)
                return;

            _currentItem = _sequenceQueue.Dequeue();
            _currentItem.Done += OnSequenceItemDone;
            _currentItem.Run();
        }

        private void OnSequenceItemDone()
        {
            _currentItem.Done -= OnSequenceItemDone;
            _currentItem = null;
            RunSequence();
        }

        private IPostLoginSequenceItem _currentItem;
        private readonly Queue<IPostLoginSequenceItem> _sequenceQueue = new Queue<IPostLoginSequenceItem>();
    }
}
