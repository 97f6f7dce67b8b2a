/*
 * Per-tournament Unity asset of colors, sprites, prefabs, texts and UI configuration objects.
 * Inspector headers group them into the counter bar, campaign UI, leaderboard, help, prize and
 * future tournament views. It holds data only, and ScriptableTournamentsCollection gathers these
 * bundles in an array.
 */
using BoardKings.GUI.Trial.Tournament;
using BoardKings.GUI.Trial.Tournament.Configuration;
using UnityEngine;

namespace BoardKings.Scriptables
{
    /// <summary>
    /// Contains data per each type of tournament
    /// Visual configuration data for campaign UI popup
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Tournament Bundle Data")]
    public class ScriptableTournamentBundle : ScriptableObject
    {
        /// <summary>
        /// Free-text identifier set in the Inspector; nothing in this type checks it for
        /// uniqueness.
        /// </summary>
        public string Id;
        
        //Counter Bar
        [Header("CounterBar")]
        public Sprite CollectibleOutlinedSprite;
        /// <summary>
        /// These counter bar timer colors are separate from the campaign UI timer colors further
        /// down (UITimerTextColor and UITimerEndsInTextColor).
        /// </summary>
        public Color TimerBackgroundColor;
        public Color TimerTextColor;
        public GameObject CollectiblePrefab;
        
        //Campaign UI
        [Header("Campaign UI")]
        public TournamentUIToggleVisualConfiguration ToggleConfigutation;
        public TournamentUICloseButtonVisualConfiguration CloseButtonConfiguration;
        public TournamentUIAppearenceAnimationConfiguration AppearenceAnimationConfiguration;
        public Color UIBackgroundColor;
        public Color DivColor;
        public Sprite HeaderSprite;
        public Sprite TitleSprite;
        public Sprite CollectibleSprite;
        public Sprite CollectibleFlatSprite;
        public Color UITimerEndsInTextColor;
        public Color UITimerTextColor;
        
        //Leaderboard View
        [Header("Leaderboard View")]
        public TournamentUILeaderboardListItemConfiguration LeaderboardItemConfiguration;
        public Color CurrentTournamentNameTextColor;
        public Color BalanceTextColor;
        
        /// <summary>
        /// These three fields still appear under the Leaderboard View header, because a Header
        /// attribute draws its label above one field and no new header follows until Help View.
        /// </summary>
        public Color NotInLeaderboardHelpColor;
        public Sprite NotInLeaderboardHelpSprite;
        /// <summary>
        /// TextArea only turns the Inspector editor into a multi-line box; the stored value is an
        /// ordinary string.
        /// </summary>
        [TextArea] public string NotInLeaderboardHelpText;
        
        // Help View
        [Header("Help View")]
        public TournamentActionInfoConfiguraration[] ActionsInfoConfiguraration;
        public Sprite BottomDescriptionSprite;
        public Color BottomDescriptionSpriteColor;
        public Color BottomDescriptionTextColor;
        public Color TopDescriptionTextColor;
        
        [TextArea]
        public string TopDescriptionText1;
        
        [TextArea]
        public string TopDescriptionText2;
        
        [TextArea]
        public string BottomDescriptionText;

        //Prize View
        [Header("Prize View")]
        public Sprite WinnerBackgroundSprite;
        public Color WinnerOutlineColor;
        public Color WinnerPositionTextColor;
        public Color WinnerNameColor;
        public Color WinnerResultBackgroundColor;
        public Color WinnerResultTextColor;
        public Color CompletedTournamentNameColor;
        public Color PrizeBackgroundColor;
        public Color PrizeTextColor;
        /// <summary>
        /// LossMessageColor pairs with the LossMessage text that follows.
        /// </summary>
        public Color LossMessageColor;
        [TextArea]
        public string LossMessage;
        
        //Future Tournament View
        [Header("Future Tournament View")]
        public Color FutureTournamentNameColor;
        public Color FutureTournamentNameBackgroundColor;
        public Sprite FutureTournamentBackgroundImageSprite;
    }
}
