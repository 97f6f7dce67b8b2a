/*
 * Attribute usable on any target, carrying an IsBig flag and a SomethingBigHappenedType.
 */
using System;

namespace BoardKings.Services
{
    [AttributeUsage(AttributeTargets.All)]
    public class SomethingBigAttribute : Attribute
    {
        public bool IsBig;

        public SomethingBigHappenedType TargetType;
    }
}
