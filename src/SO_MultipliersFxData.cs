/*
 * An editor-created asset that holds the dice effect start values and the per-power effect
 * settings for dice, buttons and cards; FxButtonHelper reads its start values and reads and
 * overwrites its button list.
 */
using System.Collections.Generic;

using UnityEngine;
using BoardKings.MultiplierEffects;


[CreateAssetMenu(fileName = "SO_Multiplier_Fx_Data", menuName = "Multiplier/SO_MultipliersFxData", order = 1)]
public class SO_MultipliersFxData : ScriptableObject
{
    [Header("FX_DICE")]
    public DiceFxStart StartParams = new DiceFxStart();
    public List<DiceFxParametersPerPower> FxParameters = new List<DiceFxParametersPerPower>(); 

    [Header("BTN")]
    public List<BtnFxParametersPerPower> FxBtnParams = new List<BtnFxParametersPerPower>();

    [Header("CARD")]
    public List<CardFxParametersPerPower> FxCardParams = new List<CardFxParametersPerPower>();
}
