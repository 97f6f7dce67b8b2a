using System;

namespace BoardKings.Back
{
    /// <summary>
    /// Get a register by key for a back press action
    /// Structure will help us clean remainders of past actions
    /// Generic by design but there is an expectation to make an action, track, or other provided inside
    /// Note that the structure enables us to register more than one action for one key
    /// 
    /// Note that only one action is activated at a time, and easier way to regiseter for Back and not worry about removing
    /// </summary>
    public interface IBackManager
    {
        /// <summary>
        /// once defaults to true. Pass false for an action that should stay registered after it
        /// runs.
        /// </summary>
        void RegisterBack(object key, Action backAction, bool once = true);
        /// <summary>
        /// Only the key is taken, so every action under that key is affected and a single one
        /// cannot be picked out.
        /// </summary>
        void UnregisterBack(object key);
    }
}
