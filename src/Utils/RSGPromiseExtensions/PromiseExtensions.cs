/*
 * Extensions that reject a generic or non-generic RSG promise with a plain Exception built from
 * the given message, so callers need not construct one.
 */
using System;
using RSG;

namespace BoardKings.Utils.RSGPromiseExtensions
{
    public static class PromiseExtensions
    {
        public static void RejectWithGenericException<T>(this Promise<T> self, string errorMessage)
        {
            var ex = new Exception(errorMessage);
            self.Reject(ex);
        }

        public static void RejectWithGenericException(this Promise self, string errorMessage)
        {
            var ex = new Exception(errorMessage);
            self.Reject(ex);
        }
    }
}
