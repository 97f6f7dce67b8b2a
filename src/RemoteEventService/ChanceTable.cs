/*
 * Keeps positive weights in registration order. Roll draws an integer below their sum and walks
 * the list, subtracting each weight, until the draw falls inside one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoardKings.RemoteEventService
{
    /// <summary>
    /// Picks entries at random in proportion to their weights: with weights 3 and 1 the first comes
    /// up three times in four.
    /// </summary>
    public class ChanceTable<T>
    {
        private readonly List<KeyValuePair<T, int>> _chances = new List<KeyValuePair<T, int>>();

        public ChanceTable()
        {
        }

        public ChanceTable(IDictionary<T, int> chances)
        {
            foreach (var chance in chances)
            {
                RegisterChance(chance.Key, chance.Value);
            }
        }

        public void RegisterChance(T value, int weight)
        {
            // Zero and negative weights are dropped, so such values can never be rolled. A value
            // registered twice gets two entries whose weights add up.
            if (weight > 0)
            {
                _chances.Add(new KeyValuePair<T, int>(value, weight));
            }
        }

        public T Roll()
        {
            int total = _chances.Sum(chance => chance.Value);
            if (total <= 0)
            {
                // This is also thrown when every weight registered so far was zero or negative.
                throw new InvalidOperationException("The chance table is empty");
            }

            // The integer Range excludes its upper bound. With weights 3 and 1 the draw is 0 to 3:
            // draws 0 to 2 pick the first entry, and 3 drops to 0 after subtracting 3 and picks
            // the second.
            int roll = UnityEngine.Random.Range(0, total);
            foreach (var chance in _chances)
            {
                if (roll < chance.Value)
                {
                    return chance.Key;
                }
                roll -= chance.Value;
            }
            return _chances[_chances.Count - 1].Key;
        }
    }
}
