/*
 * Sweeps a pointer back and forth along a sine curve in a move area to take a timed tap. Activate
 * sets the speed from the difficulty data, starts the sweep, enables the input receiver until a
 * tap, and stops the sweep. It then sends the pointer's position as a fraction of the width to the
 * communicator, waits for its high/low answer, and hides the indicator after one more second. Init
 * must run before Activate. IsResultHigh returns the communicator's answer, and GetResult gives
 * the signed pointer-to-target offset.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings.LayoutGame;
using MiniGames;
using UnityEngine;
using UnityEngine.UI;


namespace MiniGames
{
public class UiIndicatorSinPoint : MonoBehaviour
{
    [SerializeField] private RectTransform _pointer;
    [SerializeField] private RectTransform _moveArea;
    [SerializeField] public RectTransform _targetPoint;
    [SerializeField] private RectTransform[] _targetAssets;
    [SerializeField] private Image [] _backgroundColorables;
    [SerializeField] private Image  _targetIconColorable;

    private float _result;
    /// <summary>
    /// Angular speed for Sin(Time.time * _speed); at 6 a full sweep takes 2π/6 ≈ 1.05 seconds.
    /// SetValuesByIterationProgression replaces it whenever difficulty data is present.
    /// </summary>
    private float _speed = 6;
    private bool _isHigh;

    private MiniGameDificaltiProgression _dificaltyProgressionData;

    MiniGameInputNew _inputReciver;
    ILayoutGameCommunicator _communicator;

    public void Awake()
    {
        gameObject.SetActive(false);
    }
    
    public void Init(MiniGameDificaltiProgression dificaltyProgressionData, MiniGameUiIndicatorData indicatorData, MiniGameInputNew inputReciver, ILayoutGameCommunicator communicator)
    {
        _inputReciver = inputReciver;
        _dificaltyProgressionData = dificaltyProgressionData;
        _communicator = communicator;
        
        SetTargetPosition(indicatorData.TargetPointPosition);
    }

    public void SetColors( Color backgroundColor, Color targetIconColor )
    {
        for (int i = 0; i < _backgroundColorables.Length; i++) {
            _backgroundColorables[ i ].color = backgroundColor;
        }
        _targetIconColorable.color = targetIconColor;
    }
    
    /// <summary>
    /// value is a fraction of the move area's width: 0.5 on a 400-unit-wide area puts each target
    /// asset at x = 200.
    /// </summary>
    public void SetTargetPosition(float value)
    {
        foreach (var asset in _targetAssets) 
        {
            asset.anchoredPosition = Vector2.right * _moveArea.rect.width * value;    
        }
    }

    /// <summary>
    /// A non-zero Speed wins; otherwise the iteration value is used, for example 1.5 on the second
    /// iteration with default Min, Max and MaxIterations.
    /// </summary>
    private void SetValuesByIterationProgression()
    {
        if (_dificaltyProgressionData == null) return;
        
        if (_dificaltyProgressionData.Speed != 0)
        {
            _speed = _dificaltyProgressionData.Speed;   
        }
        else
        {
            _speed = _dificaltyProgressionData.GetValueByIteration();
        }
    }

    public IEnumerator Activate()
    {
        SetValuesByIterationProgression();
        
        // Stops any sweep left from an earlier activation before starting a new one.
        StopAllCoroutines();
        Show();
        
        StartCoroutine(Animation());
        
        // The receiver is active only while waiting, so taps outside this window are not recorded.
        _inputReciver.gameObject.SetActive(true);
        yield return StartCoroutine(_inputReciver.WaitTillInputSacces());
        _inputReciver.gameObject.SetActive(false);

        // Freezing the sweep first means the position sent next is where the pointer stood at the
        // tap.
        Stop();
        bool waitingForResponse = true;
        // The communicator's answer decides _isHigh, not local distance; the loop below polls once
        // a frame until the callback has run.
        _communicator.RequestHitOrMissOperationResult( GetPointerPosition(), (response) => {
            _isHigh = response.IsHigh;
            waitingForResponse = false;
        });
        while( waitingForResponse ) {
            yield return null;
        }


        yield return new WaitForSeconds(1);
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);  
    }

    public IEnumerator Animation()
    {
        var amplitude = _moveArea.rect.width;

        while (true)
        {
            // Maps the sine range -1..1 onto 0..1, so the pointer runs from 0 to the full width; a
            // sine of 0 gives 0.5, the middle.
            _result = Mathf.Sin(Time.time * _speed) * 0.5f + 0.5f;
            _pointer.anchoredPosition = new Vector2(_result * amplitude, 0);
            yield return null;
        }
    }

    public void Stop()
    {
        StopAllCoroutines();
    }
    
    public float GetResult()
    {
        var totalDistance = _moveArea.rect.width;
        var targetposition = _targetPoint.anchoredPosition.x / totalDistance;
        var pointerposition = _pointer.anchoredPosition.x / totalDistance;
        // Both positions are fractions of the width: a pointer at 0.6 and a target at 0.5 give
        // 0.1, and a negative value means the pointer is left of the target.
        return pointerposition - targetposition;
    }

   

    public bool IsResultHigh()
    {
        return _isHigh;
    }

    private float GetPointerPosition() {
        var totalDistance = _moveArea.rect.width;
        return _pointer.anchoredPosition.x / totalDistance;
    }
}
}
