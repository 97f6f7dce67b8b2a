/*
 * Extension that returns the first candidate name the state matches through IsName, or null when
 * none matches or the sequence is empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BoardKings.Utils.Animation
{
    /// <summary>
    /// helper class for AnimatorStateInfo
    /// </summary>
    public static class AnimatorStateInfoUtils
    {
        public static string FindStateName(this AnimatorStateInfo stateInfo, IEnumerable<string> possibleNames)
        {
            return possibleNames.FirstOrDefault(name => stateInfo.IsName(name));
        }
    }
}
