/*
 * Shows a dice roll: it writes each die value and their total into labels, then starts an Animator
 * state chosen by the dice count, or a separate looping state for doubles. ShowDiceResult returns
 * a fresh promise, and Update advances a timer against the started state's length, reporting
 * progress each frame and dispatching the promise once the timer reaches that length.
 * EndDoubleAnimation lets the caller leave the double state afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using UnityEngine;
using UnityEngine.UI;

public class DiceSummaryController : MonoBehaviour
{
    /// <summary>
    /// Followed by the dice count to form the standard state name, e.g. 3 dice play
    /// "DiceSummary_3".
    /// </summary>
    private const string STANDARD_ANIMATION_STATE_PREFIX = "DiceSummary_";
    [SerializeField] private float _diceSummaryAnimationSpeed = 1f;

    private static readonly int DoubleStartAnimationState = Animator.StringToHash("Double Entry");
    private static readonly int DoubleEndAnimationState = Animator.StringToHash("ExitDouble");

    private Animator _animator;

    [SerializeField]
    private List<GameObject> _diceLables;

    [SerializeField]
    private Text _diceSummaryLable;

    private float _animationTimer;
    private float _animationDuration;
    private IPromise _animationPromise;

    private bool _playingDouble;

    public void Awake()
    {
        _animator = GetComponent<Animator>();
        // ShowDiceResult applies this speed again, so a value changed after Awake is picked up on
        // the next roll.
        _animator.speed = _diceSummaryAnimationSpeed;
    }

    public IPromise ShowDiceResult(List<byte> diceResults, bool isDouble)
    {
        _animator.speed = _diceSummaryAnimationSpeed;
        // Caps the count to the five label layouts; with 7 results only the first 5 get labels,
        // but the total below still sums all 7.
        int diceAmount = Mathf.Clamp(diceResults.Count, 1, 5);

        // The layout at index diceAmount - 1 holds one Text per die; inactive children are
        // included.
        var texts = _diceLables[diceAmount - 1].GetComponentsInChildren<Text>(true);

        for (int i = 0; i < diceAmount; i++)
        {
            texts[i].text = diceResults[i].ToString("0");
        }

        // Sums the bytes as ints, so e.g. 6 + 6 shows "12".
        _diceSummaryLable.text = diceResults.Sum(x => x).ToString("0");

        _playingDouble = isDouble;

        if (_playingDouble)
        {
            // Clears any exit trigger left over, so the new double state is not left at once.
            _animator.ResetTrigger(DoubleEndAnimationState);
            _animator.Play(DoubleStartAnimationState, -1, 0f);
        }
        else
        {
            _animator.Play(STANDARD_ANIMATION_STATE_PREFIX + diceAmount.ToString("0"), -1, 0f);
        }

        // Evaluates the animator immediately so the state info read next already belongs to the
        // state just started.
        _animator.Update(0f);

        _animationDuration = _animator.GetCurrentAnimatorStateInfo(0).length;
        _animationTimer = 0f;

        // A new call replaces the pending promise, so an earlier one is no longer advanced.
        _animationPromise = new Promise();

        return _animationPromise;
    }

    public void EndDoubleAnimation()
    {
        if (_playingDouble)
        {
            _animator.SetTrigger(DoubleEndAnimationState);
        }
    }

    private void Update()
    {
        if (_animationPromise == null || _animationDuration == 0f)
        {
            return;
        }

        _animationTimer += Time.deltaTime;

        if (_animationDuration > 0f)
        {
            // With a 2-second state, after 1 second this reports 0.5.
            _animationPromise.ReportProgress(_animationTimer / _animationDuration);
        }

        if (_animationTimer >= _animationDuration)
        {
            _animationPromise.Dispatch();
            _animationPromise = null;
        }
    }
}
