// Stand-in for the Unity engine (UnityEngine): animators and legacy animations that keep their parameters and the state last played; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) => name != null && (name == this.name || Animator.StringToHash(name) == shortNameHash);
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly HashSet<int> triggers = new HashSet<int>();
        readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();

        // A stable hash of a name, the same for every call with that name.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        /// <summary>
        /// Triggers and bools are only stored and no state ever reads them, unlike Unity, where
        /// they drive the controller's transitions.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(StringToHash(name));
        public void SetTrigger(int id) => triggers.Add(id);
        public void ResetTrigger(int id) => triggers.Remove(id);
        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public void SetInteger(int id, int value) => parameters[id] = value;

        // Nothing plays over time: a state is taken as played through (normalizedTime 1) unless a time is given.
        void Enter(string name, int hash, int layer, float normalizedTime)
        {
            states[layer < 0 ? 0 : layer] = new AnimatorStateInfo { name = name, shortNameHash = hash, normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 1f : normalizedTime };
        }
        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime) => Enter(stateName, StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash) => Play(stateNameHash, -1, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer, float normalizedTime) => Enter(null, stateNameHash, layer, normalizedTime);
        public void Stop() { }

        /// <summary>
        /// A layer never played gives hash 0 and normalizedTime 1, where Unity reports the state
        /// the controller is in.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => states.TryGetValue(layerIndex, out var s) ? s : new AnimatorStateInfo { normalizedTime = 1f };
        /// <summary>
        /// Always false here, while Unity reports true during a transition on that layer.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;
        // The controller's states are not known: only a state played on that layer is reported.
        public bool HasState(int layerIndex, int stateID) => states.TryGetValue(layerIndex, out var s) && s.shortNameHash == stateID;
        public void Rebind() { states.Clear(); triggers.Clear(); }
        /// <summary>
        /// Empty here, unlike Unity, where it steps the animator forward by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }

        // The controller's behaviours are not known here: one of the asked type is made on first request and kept.
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (var b in behaviours)
                if (b is T t) return t;
            var made = (T)ScriptableObject.CreateInstance(typeof(T));
            behaviours.Add(made);
            return made;
        }
    }

    public class AnimationState
    {
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        /// <summary>
        /// Always 0 here; in Unity it is the clip's length.
        /// </summary>
        public float length => 0f;
    }

    // Play is taken and forgotten: nothing is ever playing.
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip { get; set; }
        /// <summary>
        /// An unknown name makes and keeps a new state here, where Unity returns null.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState();
                return s;
            }
        }
        public bool Play() => clip != null;
        /// <summary>
        /// True only for a name first read through the indexer, since that makes the entry; Unity
        /// checks for a clip of that name.
        /// </summary>
        public bool Play(string animation) => states.ContainsKey(animation);
        public void Stop() { }
    }
}
