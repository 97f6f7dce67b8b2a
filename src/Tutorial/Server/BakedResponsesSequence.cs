using System;
using System.Collections.Generic;
using System.Linq;

namespace BoardKings.Tutorial.Server
{
    /// <summary>
    /// The tutorial's baked replies in step order: one pack per tutorial command, served one by one.
    /// </summary>
    public class BakedResponsesSequence
    {
        private readonly List<KeyValuePair<Type, IBakedResponse[]>> _packs = new List<KeyValuePair<Type, IBakedResponse[]>>();
        private readonly List<IBakedResponse> _responses = new List<IBakedResponse>();
        private int _nextResponseIndex;

        public bool IsDone
        {
            get { return _nextResponseIndex >= _responses.Count; }
        }

        public void RegisterPack<T>(IBakedResponse[] pack) where T : class
        {
            _packs.Add(new KeyValuePair<Type, IBakedResponse[]>(typeof(T), pack));
            _responses.AddRange(pack);
        }

        /// <summary>
        /// The replies of every pack before packIndex, in order.
        /// </summary>
        public List<IBakedResponse> GetSequenceTo(int packIndex)
        {
            return _packs.Take(packIndex).SelectMany(pack => pack.Value).ToList();
        }

        /// <summary>
        /// Serves the next reply if it is of the requested kind; a request of another kind is invalid.
        /// </summary>
        public SequenceProgressResultType TryProgressTutorialSequence<T>(out T bakedResponse) where T : class, IBakedResponse
        {
            bakedResponse = null;
            if (IsDone)
            {
                return SequenceProgressResultType.Done;
            }

            bakedResponse = _responses[_nextResponseIndex] as T;
            if (bakedResponse == null)
            {
                return SequenceProgressResultType.Invalid;
            }

            ++_nextResponseIndex;
            return SequenceProgressResultType.Progressed;
        }
    }
}
