/*
 * String keys for music tracks and sound effects, grouped by the MUSIC_ and SFX_ prefixes. These
 * are the kind of names that IMusicManager.Play and ISFXManager.Play take. Callers pass on the
 * values, not the identifiers, and a value often differs from its identifier. For example,
 * SFX_SHOP_PURCHASE_SUCCESS holds "PremiumStorePurchase", so search by the value when tracing an
 * asset. Because these are const, each value is copied into the code that reads it at compile
 * time. Changing a value therefore needs those callers to be rebuilt.
 */
namespace BoardKings.Audio.Mapping
{
    public static class AudioMapping
    {
        public const string MUSIC_VENDING_MACHINE = "GatchaMachineMusic";
        public const string MUSIC_MY_BOARD = "BoardMusic";
        public const string MUSIC_MINGLE_BOARD = "MingleBoardMusic";
        public const string MUSIC_PARTY = "PartyMusic";

        public const string SFX_PIGGY_BANK_BREAK = "PiggyBankBreak";
        public const string SFX_PIGGY_BANK_HAMMER_SWING = "PiggyBankHammerSwing";
        public const string SFX_DESTROY_BUILDING = "DestroyBuilding";
        public const string SFX_OCCUPY_BUILDING = "OccupyBuilding";
        public const string SFX_TAKE_BACK_BUILDING = "TakeBackBuilding";
        public const string SFX_POPUP_OPEN = "OpenPopup";
        public const string SFX_POPUP_CLOSE = "ClosePopup";
        public const string SFX_QUEST_BUBBLE_OPEN = "OpenQuest";
        public const string SFX_QUEST_BUBBLE_CLOSE = "CloseQuest";
        /// <summary>
        /// Holds the same string as SFX_TAP_CLICK, so both keys name one sound. To give quest
        /// upgrade requests their own sound, change this value alone.
        /// </summary>
        public const string SFX_QUEST_REQUEST_UPGRADE = "TapClick";
        public const string SFX_REPAIR_BUILDING_1 = "RepairBuilding1";
        public const string SFX_REPAIR_BUILDING_2 = "RepairBuilding2";
        public const string SFX_DEPENDENCY_BUILDING_UPGRADE = "DependencyUpgrade";
        public const string SFX_REGULAR_BUILDING_UPGRADE = "RegularUpgrade";
        public const string SFX_BUILDING_DAMAGED = "BuildingDamaged";
        public const string SFX_TAP_CLICK = "TapClick";
        public const string SFX_SHOP_PURCHASE_SUCCESS = "PremiumStorePurchase";
        public const string SFX_DICE_DOUBLE = "DiceDouble";
        /// <summary>
        /// DIE_BOUNCE1 and DIE_BOUNCE2 are separate keys; nothing in this class picks between them.
        /// </summary>
        public const string SFX_DIE_BOUNCE1 = "DieBounce1";
        public const string SFX_DIE_BOUNCE2 = "DieBounce2";
        public const string SFX_PLAYER_STEP = "TileStep";
        public const string SFX_PLAYER_STEP_ON_GO = "StepOnGo";
        public const string SFX_PLAYER_STEP_ON_TRAIN_STATION = "StepOnTrainStation";
        public const string SFX_PLAYER_JUMP_INTO_TRAIN = "PlayerJumpIntoTrain";
        public const string SFX_PLAYER_JUMP_OUT_OF_TRAIN = "PlayerJumpOutOfTrain";
        public const string SFX_PLAYER_JAILED = "PlayerJailed";
        public const string SFX_PLAYER_GOT_OUT_OF_JAIL = "GotOutOfJail";
        public const string SFX_STEP_ON_MINIGAME = "StepOnMinigame";
        public const string SFX_STEP_ON_CARROTS = "StepOnCarrots";
        public const string SFX_STEP_ON_CASH = "StepOnCash";
        public const string SFX_STEP_ON_CARD = "StepOnCard";
        public const string SFX_UPGRADE_SIGN_APPEAR = "UpgradeSignAppear";
        public const string SFX_RESOURCES_ADDED1 = "ResourceAdded1";
        public const string SFX_RESOURCES_ADDED2 = "ResourceAdded2";
        public const string SFX_TRAIN_UI_OPEN = "TrainUIOpen";
        public const string SFX_TRAIN_UI_CLICK = "TrainUIclick";
        public const string SFX_TRAIN_LOOP = "TrainLoop";
        public const string SFX_OPEN_SETTINGS = "OpenSettings";
        public const string SFX_GENERAL_CLICK = "GeneralClick";
        public const string SFX_MENU_OPEN = "MenuOpen";
        public const string SFX_POLICE_SIREN = "PoliceSiren";
        public const string SFX_SHOW_CARD = "ShowCard";
        public const string SFX_HIDE_CARD = "HideCard";
        public const string SFX_BORAD_EXPANSION = "BoardExpansion";
        public const string SFX_BORAD_OPEN_SEQUENCE = "BoardOpenSequence";

        /// <summary>
        /// Four keys that differ only by the trailing digit; each one is a separate name.
        /// </summary>
        public const string SFX_MISCOUSY1 = "Miscousy1";
        public const string SFX_MISCOUSY2 = "Miscousy2";
        public const string SFX_MISCOUSY3 = "Miscousy3";
        public const string SFX_MISCOUSY4 = "Miscousy4";

        /// <summary>
        /// In this group of ten vending machine keys, every value differs from its identifier, as
        /// with BoxVend and DupeMerge.
        /// </summary>
        public const string SFX_VENDING_MACHINE_BOX_DROP = "BoxVend";
        public const string SFX_VENDING_MACHINE_LID_FALL = "LidFall";
        public const string SFX_VENDING_MACHINE_LID_SHAKE = "BigBoxShake";
        public const string SFX_VENDING_MACHINE_DUPLICATE_AVATAR_MERGE = "DupeMerge";
        public const string SFX_VENDING_MACHINE_REVEAL_COMMON_AVATAR = "RevealCommon";
        public const string SFX_VENDING_MACHINE_REVEAL_LEGENDARY_AVATAR = "RevealLegendary";
        public const string SFX_VENDING_MACHINE_AVATAR_OUT_OF_BOX_IDLE = "IdleAvatar";
        public const string SFX_VENDING_MACHINE_CLICK_ON_ITEM = "ClickOnItem";
        public const string SFX_VENDING_MACHINE_BOX_CLICK = "BoxClicked";
        /// <summary>
        /// The value ends in Vending even though the identifier does not.
        /// </summary>
        public const string SFX_ZOOM_IN_OUT = "ZoomInOutVending";

        public const string SFX_LANDMARK_LAND = "LandmarkLand";
        public const string SFX_LANDMARK_HOVER = "LandmarkHover";

        public const string SFX_BUNNY_CLAIM = "BunnyClaim";
    }
}
