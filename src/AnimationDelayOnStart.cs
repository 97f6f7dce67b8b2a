/*
 * Fires the animator's "START" trigger once after a fixed delay plus a random extra wait.
 * Spreading the start times lets copies of this object begin out of step.
 */
using UnityEngine;

public class AnimationDelayOnStart : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private float _startDelay = 1;
    [SerializeField] private float _maxWait = 3;

    private void Start()
    {
        // The animator on this GameObject replaces any value assigned in the inspector, so the
        // trigger goes to a null animator when the component is absent.
        _animator = GetComponent<Animator>();
        var randomDelay = Random.Range(0, _maxWait);
        // With a start delay of 1 and a maximum wait of 3, the trigger fires between 1 and 4
        // seconds after Start. Invoke finds the method by its name string, so renaming
        // StartDelayedAnimation breaks the call.
        Invoke("StartDelayedAnimation", _startDelay + randomDelay);
    }

    private void StartDelayedAnimation()
    {
        if (_animator == null)
        {
            Debug.LogError("animator is not set.");
            return;
        }

        _animator.SetTrigger("START");

    }
}
