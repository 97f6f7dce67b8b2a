/*
 * Pairs an integer weight with an object of type T. Both are read-only, and the weight is not
 * checked.
 */
using System;

namespace BoardKings.RemoteEventService
{
    public class Chance<T>
    {
        public readonly int Weight;

        public readonly T Object;

        public Chance(int weight, T obj)
        {
            Weight = weight;
            Object = obj;
        }
    }
}
