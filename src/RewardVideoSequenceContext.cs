using MideRel.VideoReward;
using BoardKings.Cards;

/// <summary>
/// Carries the results of each stage of a reward-video sequence.
/// </summary>
public class RewardVideoSequenceContext
{
    //If the sequence got to playing the video, this will denote the result of said video.
    public RewardVideoResultType? RewardVideoResultType;

    //If the sequence got to extracting a reward from the server, this will denote which card the server decided to give us :)
    public CardData RewardCardData;
}
