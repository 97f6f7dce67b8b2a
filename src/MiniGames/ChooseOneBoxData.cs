/*
 * Holds the scene references for one choose-one box body: its animator, switchable object and
 * object holder.
 */
using UnityEngine;

namespace MiniGames {
    public class ChooseOneBoxData : MonoBehaviour{

        public Animator Anim;
        public MiniGameSwitchableObjectData SwitchableObject;
        public Transform ObjectHolder;

    }
}
