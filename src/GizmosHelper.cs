/// <summary>
/// Holds only string constants and no logic, so callers match object or anchor names against these
/// values. Several values differ from their member names, for example MayorAnchor is "Mayor" and
/// NoConnection is "NoConnections", so compare against the value, not the identifier.
/// </summary>
public class GizmosHelper {

    public const string Card = "Card";
    public const string Coin = "Coin";
    public const string Landmark = "Landmark";
    public const string Police = "Police";
    public const string Steal = "Steal";
    public const string Townhall = "Townhall";
    public const string Train = "Train";
    public const string NoConnection = "NoConnections";
    public const string CardPile = "CardPile";
    public const string TrainLocation = "TrainLocation";
    public const string MayorAnchor = "Mayor";
    public const string TownhallDoorsLocation = "TownhallDoor";
    public const string DiceLandAnchor = "Dice";
    public const string PoliceChief = "PoliceChief";
    public const string PiggybankBunny = "PiggybankBunny";
    public const string TrainConductor = "TrainConductor";
}
