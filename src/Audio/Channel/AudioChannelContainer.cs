/*
 * Keeps a channel's AudioSource objects as children of one scene object.
 */
using UnityEngine;

namespace BoardKings.Audio.Channel
{
    public class AudioChannelContainer : MonoBehaviour
    {
        public void ParentAudioSource(AudioSource audioSource)
        {
            audioSource.transform.SetParent(transform);
        }
    }
}
