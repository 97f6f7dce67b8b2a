/*
 * Tracks an enemy's progress value between a start and a target, both taken from its data. Damage
 * moves the value toward the target and a timer refresh moves it back toward the start. The value
 * is clamped between the two after each move. IsReverse handles a target below the start by
 * flipping the direction of both moves.
 */
using System;
using MideRel.Extensions;
using MiniGames;
using UnityEngine;

public class MiniGameEnemy : MonoBehaviour
{
	public MiniGameEnemyData Data;
	private Action<int> _onDamageReceived;

	public float normalizedProgression
	{
		// Fraction of the way from start to target, clamped to 0..1; it also works when reversed
		// because both differences share a sign. Example: start 100, target 0, current 40 gives
		// (40-100)/(0-100) = 0.6.
		get { return Mathf.Clamp((float) (Data.ProgressionData.CurrValue - Data.ProgressionData.StartValue) / (Data.ProgressionData.TargetValue - Data.ProgressionData.StartValue), 0f, 1f); }
	}

	public void Init (MiniGameEnemyData data, Action<int> onDamageReceived)
	{
		Data = data;
		_onDamageReceived = onDamageReceived;
	}

	public void Reset ()
	{
		Data.ProgressionData.CurrValue = Data.ProgressionData.StartValue;
	}

	public bool ProgressionReached
	{
		get { return Data.ProgressionData.CurrValue == Data.ProgressionData.TargetValue; }
	}

	public bool ProgressionNone
	{
		get { return Data.ProgressionData.CurrValue == Data.ProgressionData.StartValue; }
	}

	public float GetProgressionNormalizedValue ()
	{
		return normalizedProgression;
	}

	public float GetProgressionValue ()
	{
		return Data.ProgressionData.CurrValue;
	}

	/// <summary>
	/// The chosen damage is reported to the callback before it is applied, negated when reversed,
	/// and at full size even if clamping then cuts it. Example: start 0, target 100, current 90,
	/// damage 25 gives 115, clamped to 100.
	/// </summary>
	public void ApplyDamage (bool isHighResult)
	{
		var damage = isHighResult ? Data.DamageData.HighDamage : Data.DamageData.LowDamage;
		
		_onDamageReceived.SafeInvoke (Data.ProgressionData.IsReverse ? -damage : damage);
		
		if (Data.ProgressionData.IsReverse)
		{
			Data.ProgressionData.CurrValue -= damage;
			Data.ProgressionData.CurrValue = Mathf.Clamp (Data.ProgressionData.CurrValue, Data.ProgressionData.TargetValue, Data.ProgressionData.StartValue);
		}
		else
		{
			Data.ProgressionData.CurrValue += damage;
			Data.ProgressionData.CurrValue = Mathf.Clamp (Data.ProgressionData.CurrValue, Data.ProgressionData.StartValue, Data.ProgressionData.TargetValue);
		}
	}

	/// <summary>
	/// Moves the value back toward the start by the timer's RefreshPoints, never past the start.
	/// </summary>
	public void DecreaseProgression ()
	{
		if (Data.ProgressionData.IsReverse)
		{
			var val = Data.ProgressionData.CurrValue + Data.UiData.TimerData.RefreshPoints;
			val = Mathf.Clamp (val, Data.ProgressionData.TargetValue, Data.ProgressionData.StartValue);
			Data.ProgressionData.CurrValue = val;
		}
		else
		{
			var val = Data.ProgressionData.CurrValue - Data.UiData.TimerData.RefreshPoints;
			val = Mathf.Clamp (val, Data.ProgressionData.StartValue, Data.ProgressionData.TargetValue);
			Data.ProgressionData.CurrValue = val;
		}
	}
}
