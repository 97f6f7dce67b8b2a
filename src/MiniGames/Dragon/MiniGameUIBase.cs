/*
 * Base for mini-game UI panels, made of virtual coroutine hooks with minimal defaults: ShowUI
 * waits for the end of the frame, HideUI waits 0.2 seconds, WaitToInput polls Trigger every frame,
 * and GetUIResalt returns 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.Dragon
{
    public class MiniGameUIBase : MonoBehaviour
    {

        public bool Trigger;

        public virtual IEnumerator ActivateInput()
        {
            yield return null;
        }
        public virtual IEnumerator WaitToInput()
        {
            // Nothing here sets Trigger, so the coroutine ends only after other code sets it to
            // true.
            while (!Trigger)
            {
                yield return null;
            }
        }
        
        public virtual void Awake()
        { 
        }

        public virtual IEnumerator ShowUI()
        {
            yield return new WaitForEndOfFrame();
        }
        public virtual IEnumerator HideUI()
        {
            yield return new WaitForSeconds(0.2f);
        }

        public virtual float GetUIResalt()
        {
            return 0;
        }
    }
}
