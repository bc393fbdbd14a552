/*
 * Declares the game's shared data shapes: serializable classes that hold tank, skin, audio,
 * player, reward, catalog and leaderboard values, plus the enums that name the states, events and
 * kinds those classes and other code refer to. None of the classes has methods. They are field
 * bags that Unity's serializer or code fills in, and several nest or extend one another: TankInfo
 * holds lists of SkinInfo and CharacterVOInfo, QuestData and AchievementData extend RewardData,
 * and the catalog items extend BaseCatalogInfo. Enums without explicit values number their members
 * from 0 in the order written, so inserting or reordering a member changes the int behind every
 * later one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region Structs

/// <summary>
/// Gathers everything that describes one playable tank: identity and power-up, voice lines,
/// material and skins, the sprite each screen shows, stat data and ownership. Because it is
/// [Serializable] with public fields, Unity can edit and save it inline wherever it is a field of a
/// component or asset.
/// </summary>
[Serializable]
public class TankInfo
{
    public string TankName;

    public TanksStyle Style;

    public PowerUpType TankPowerUp;

    public List<CharacterVOInfo> VOInfo;

    public string TankPowerUpInfo;

    public Sprite TankPowerUpSprite;

    public Material TankMaterial;

    /// <summary>
    /// The default skin is held apart from UnlockableSkins. Each SkinInfo in that list carries its
    /// own IsOwned flag, while the default skin has none.
    /// </summary>
    public Texture DefaultSkin;
    public Color DefaultSkinColor;
    public List<SkinInfo> UnlockableSkins;

    public Sprite MainMenuCutoutSprite;

    public Sprite CharacterSelectSprite;

    public Sprite CharacterChatSprite;

    public Sprite TankLogoSprite;

    public Sprite TankRenderSprite;

    public Sprite TankInfoSprite;

    public Sprite VersusScreenSprite;

    public TankSelectionElement SelectionElement;

    public int TankUpgradeLevel;
    public float ShootingCooldown;

    public TankStatsData HP;
    public TankStatsData Damage;
    public TankStatsData Speed;
    public TankStatsData AbilityDamage;

    /// <summary>
    /// Covers only the tank itself. Ownership of each unlockable skin is kept on that SkinInfo, so
    /// owning the tank says nothing about its skins in this data.
    /// </summary>
    public bool IsOwned;
}

[Serializable]
public class SkinInfo
{
    public Texture SkinTexture;
    public Color SkinColor;
    public bool IsOwned;
}

[Serializable]
public class CustomAudioData
{
    public AudioClip Clip;
    public MinMaxFloat Pitch;
    /// <summary>
    /// Starts at 1, full volume, so an entry made in the inspector or with new plays audibly
    /// without setting it. Pitch has no initializer.
    /// </summary>
    public float Volume = 1f;
}

[Serializable]
public class SFXNetworkInfo
{
    public SFXType Type;
    public AudioClip Clip;
    public bool IsLocal;
    /// <summary>
    /// Starts at 1, as in CustomAudioData.
    /// </summary>
    public float Volume = 1f;
}

[Serializable]
public class LeaderboardData
{
    public string PlayerName;
    public int PlayerPosition;
    public int TrophyCount;

    public int colour;

    public bool IsFriend;
    public bool IsSelf;
}

[Serializable]
public class PlayerData
{
    public PlayerDataType TypeOfData;
    /// <summary>
    /// DataID and DataValue are both strings, so an enum or number stored here, such as an
    /// FTUEState, has to be turned into text and parsed back by the code that writes and reads it.
    /// </summary>
    public string DataID;
    public string DataValue;
}

[Serializable]
public class PlayerGameInfo
{
    public string Name;
    public string PlayFabID;
    public TanksStyle Style;
    public int SelectedSkin;
    public int NumberOfUpgrades;
    /// <summary>
    /// StatAttachments.None is 0, so a freshly constructed PlayerGameInfo has no attachment, and
    /// its Style is Uno, the first TanksStyle.
    /// </summary>
    public StatAttachments TypeOfAttachment;
    public int NumberOfTrophies;
    public int Currency;
}

/// <summary>
/// One canned post-game chat line; Type is the number sent over the network.
/// </summary>
[Serializable]
public class PostGameMessage
{
    public PostGameMessageType Type;
    public string Message;
}

[Serializable]
public class Bot
{
    public string BotName;
    public string PlayFabID;
}

[Serializable]
public class BotList
{
    public List<Bot> BotData;
}

[Serializable]
public class CustomFriendInfo
{
    public string Name;
    public string PlayfabID;
    public PlayerState Status;
}

/// <summary>
/// What quests and achievements share: the server gives Index, Counter and Completed, the
/// presets the rest.
/// </summary>
[Serializable]
public class RewardData
{
    public int Index;
    public int Counter;
    public int MaxCounter;
    public bool Completed;
    public int Reward;
    public string TitlePrefix;
    public string TitleSuffix;
    public Sprite Icon;
}

/// <summary>
/// Adds only a QuestTypes Type to the shared RewardData fields, so code that takes a RewardData can
/// handle a quest or an achievement alike.
/// </summary>
[Serializable]
public class QuestData : RewardData
{
    public QuestTypes Type;
}

[Serializable]
public class AchievementData : RewardData
{
    public AchievementTypes Type;
    /// <summary>
    /// Kept apart from the inherited Completed, so an achievement can be completed but not yet
    /// claimed.
    /// </summary>
    public bool Claimed;
}

[Serializable]
public class StatsData
{
    /// <summary>
    /// The PlayFab statistic name.
    /// </summary>
    public string ID;
    public StatsType TypeOfStat;
}

[Serializable]
public class TankStatUpgradeInfo
{
    public int UpgradeLevel;
    /// <summary>
    /// Unity's built-in serializer does not save DateTime, so this list holds only what code puts
    /// into it at run time.
    /// </summary>
    public List<DateTime> TimeStamps;
}

/// <summary>
/// A catalog item priced in one virtual currency.
/// </summary>
[Serializable]
public class BaseCatalogInfo
{
    public string ID;
    public string Name;
    public string Description;
    public string Currency;
    /// <summary>
    /// Unsigned, so a price can't be negative. Currency names the virtual currency as a string
    /// rather than an enum.
    /// </summary>
    public uint Price;
}

[Serializable]
public class TankItemInfo : BaseCatalogInfo
{
    /// <summary>
    /// Unity's built-in serializer skips Dictionary fields, so CustomData keeps no inspector value
    /// and is null until code assigns it.
    /// </summary>
    public Dictionary<string, string> CustomData;
    public int TankIndex;
}

/// <summary>
/// Through TankItemInfo, a skin item carries the inherited TankIndex and CustomData as well as its
/// own SkinIndex.
/// </summary>
[Serializable]
public class SkinItemInfo : TankItemInfo
{
    public int SkinIndex;
}

[Serializable]
public class CurrencyPackInfo : BaseCatalogInfo
{
    /// <summary>
    /// Unsigned like Price, so the amount added is never negative.
    /// </summary>
    public uint RechargeAmount;
    public IAPType Type;
}

/// <summary>
/// The voice lines of one tank for one moment; one is picked at random.
/// </summary>
[Serializable]
public class CharacterVOInfo
{
    public CharacterVOType Type;
    public List<CustomAudioData> Clips;
}

[Serializable]
public class QuickTweenConfig
{
}

#endregion

#region Enums

/// <summary>
/// All values are implicit and start at ADS_UNLOCK_ENTER = 0. Adding a name anywhere but the end
/// renumbers every later name, which matters wherever these are stored or compared as ints.
/// </summary>
public enum UIEventName
{
    ADS_UNLOCK_ENTER, BAN_ENTER, BOOSTER_ACTIVATED, BOOSTER_PANEL_ENTER, BOOSTER_PANEL_EXIT,
    BUYCONFIRMATIONPANEL_ENTER, BUYCONFIRMATIONPANEL_EXIT, BUY_ENTER, BUY_EXIT,
    CHAT_RECONNECT_ENTER, CHAT_RECONNECT_EXIT, COMMUNITY_ENTER, COMMUNITY_EXIT,
    COUNTDOWN_1, COUNTDOWN_2, COUNTDOWN_3, COUNTDOWN_ENTER, COUNTDOWN_EXIT, COUNTDOWN_FIGHT,
    ENTERNAMEPANEL_ENTER, ENTERNAMEPANEL_ERROR_INVALIDNAME, ENTERNAMEPANEL_ERROR_NAMEUNAVAILABLE, ENTERNAMEPANEL_EXIT,
    EQUIP_ATTACHMENTS_ENTER, EQUIP_ATTACHMENTS_EXIT, FRIENDSLIST_CLOSE, FRIENDSLIST_NOTIF_ALREADYAFRIEND_ENTER,
    FRIENDSLIST_NOTIF_NOFRIENDFOUND_ENTER, FRIENDSLIST_OPEN, FTUE_MESSAGE_EXIT, FTUE_POSTGAME_ENTER,
    FTUE_POWERUP_ENTER, FTUE_POWERUP_EXIT, GAME_CENTER_FOUND_ACCOUNT_ENTER, GAME_MODE_ENTER, GAME_MODE_EXIT,
    GARAGE_ENTER, GEMS_UNLOCK_ENTER, GEM_CREDIT_SUCCESS, INGAME_ENTER, INGAME_EXIT, INGAME_OPPONENT_QUIT,
    INGAME_POW_ENEMY_UNKNOWN_USED, INGAME_POW_SELF_SHIELD_USED, INSUFFICIENT_COINS_ENTER, INSUFFICIENT_COINS_EXIT,
    INSUFFICIENT_COINS_YES, INVITESPANEL_ENTER, INVITESPANEL_EXIT, INVITE_TOASTER_ENTER, INVITE_TOASTER_EXIT,
    LEADERBOARD_ENTER, LEADERBOARD_EXIT, MAINMENU_ENTER, MAINMENU_EXIT, MAINMENU_TANK_SELECT_CLOSE,
    MAINMENU_TANK_SELECT_OPEN, MATCHMAKING_CANCEL, MATCHMAKING_ENTER, MATCHMAKING_EXIT, MATCHMAKING_OPPONENTFOUND,
    MATCHMAKING_REFUSED, NOTIFICATION_GAME_DISCONNECTED_ENTER, NOTIFICATION_GAME_DISCONNECTED_EXIT,
    NOTIFICATION_QUEST_ENTER, NOTIFICATION_QUEST_EXIT, NOTIF_TOASTER_ENTER, NO_INTERNET_ENTER, NO_INTERNET_EXIT,
    NO_INTERNET_FORCED_EXIT, NO_INTERNET_RETRY, OFFER_PANEL_ENTER, OFFER_PANEL_EXIT, OLD_VERSION_ENTER,
    POSTGAME_ENTER, POSTGAME_EXIT, POSTGAME_OPPONENT_MESSAGE_ENTER, POSTGAME_SELF_CHAT_WHEEL_ENTER,
    POSTGAME_SELF_CHAT_WHEEL_EXIT, POSTGAME_SELF_MESSAGE_ENTER, POSTGAME_SELF_MESSAGE_EXIT, PROCESSING_ENTER,
    PROCESSING_EXIT, PROCESSING_FAILED, PROCESSING_SUCCEEDED, QUESTPANEL_ENTER, QUESTPANEL_EXIT,
    QUIT_CONFIRMATION_EXIT, REMATCH_ACCEPTED, REMATCH_DECLINED, REMATCH_OPPONENT_LEFT, REMATCH_RECIEVED,
    REMATCH_SENT, RESULT_GAME_DRAWN, RESULT_GAME_LOST, RESULT_GAME_WON, ROOM_NOT_FOUND_ENTER, ROOM_NOT_FOUND_EXIT,
    /// <summary>
    /// SELECT_TANK_0 to SELECT_TANK_3 are four consecutive values, matching by count the four
    /// TanksStyle members.
    /// </summary>
    SELECT_TANK_0, SELECT_TANK_1, SELECT_TANK_2, SELECT_TANK_3, SETTINGS_ENTER, SETTINGS_EXIT,
    SKIN_UNLOCK_ENTER, SKIN_UNLOCK_EXIT, SPLASH_EXIT, SPLASH_LOGO_EXIT, TANK_INFO_PANEL_ENTER, TANK_INFO_PANEL_EXIT,
    TANK_UNLOCK_ENTER, TANK_UPGRADE_ENTER, TANK_UPGRADE_EXIT, TANK_UPGRADE_SUCCESS, TRANSACTION_ENTER
}

// CustomUIEvent's per-screen categories; nothing reads their values.
public enum ChooseSceneUIEvent { }
/// <summary>
/// Like ChooseSceneUIEvent, each of these enums has no members, so its only value is the unnamed
/// default 0.
/// </summary>
public enum PreGameUIEvent { }
public enum MainMenuUIEvent { }
public enum FriendsUIEvent { }
public enum MatchmakingUIEvent { }
public enum InGameUIEvent { }
public enum PostGameUIEvent { }
public enum MiscUIEvent { }

/// <summary>
/// Login is 0, so an unset GameState field reads as Login.
/// </summary>
public enum GameState { Login, MainMenu, MatchMaking, InGame }

/// <summary>
/// None is 0, the value of an unset field.
/// </summary>
public enum RoomState { None, Open, Multiplayer, Singleplayer }

/// <summary>
/// None is 0, so an unset source reads as None rather than Auto.
/// </summary>
public enum PhotonServerSource { None, Auto, Playfab }

/// <summary>
/// Chosen by int (0 to 3), so the order is fixed.
/// </summary>
public enum StatAttachments { None, Health, Damage, Speed }

/// <summary>
/// One per tank, in TankManager.Tanks order.
/// </summary>
public enum TanksStyle { Uno, Dos, Tres, Cuatro }

/// <summary>
/// All = 5 comes after the four real power-ups. A range from PowerShot (1) up to but not including
/// All therefore visits each power-up exactly once.
/// </summary>
public enum PowerUpType { None, PowerShot, Shield, TripleShot, Laser, All }

public enum PlayerDataType { CurrentFTUEState, PhotonRegion, Store, GameVersion, LastBuffActivation, LastLoginTime, OneSignalID, WalletSize }

/// <summary>
/// Saved as an int and only ever moved forward, so the order is the tutorial's order.
/// </summary>
public enum FTUEState { Introduction, FirstGame, EnterName, TankPurchase, FirstOnlineGame, Finished }

public enum TutorialFightState { Movement, PowerUp, Finished }

/// <summary>
/// Sent as the Photon Chat status: Online, LookingForGame and Playing.
/// </summary>
public enum PlayerStatus { InMenus = 2, Matchmaking = 5, InGame = 6 }

/// <summary>
/// The members run 0 to 4 in written order: GoodGame 0, WellPlayed 1, Rematch 2, OpponentLeft 3,
/// AddFriend 4.
/// </summary>
public enum PostGameMessageType { GoodGame, WellPlayed, Rematch, OpponentLeft, AddFriend }

public enum SFXType { Countdown, PrePowerUp, PowerupSpawn, ProjectileSpawn, GroundHit, SelfHit, EnemyHit, ShieldBlock, Victory, Defeat, Draw }

/// <summary>
/// None plays nothing.
/// </summary>
public enum UISFXType { None, CompanyLogo, QuestRecieved }

/// <summary>
/// These are the eight moments a CharacterVOInfo.Type can name, MatchStart 0 to Lose 7.
/// </summary>
public enum CharacterVOType { MatchStart, TankChosen, TankHighlighted, StatUpgrade, SelfHit, EnemyHit, Win, Lose }

public enum AudienceSFXType { PlayerHit, PlayerWon }

public enum BGMType { Menu, InGame }

/// <summary>
/// The ints are the CloudScript "Enum" codes.
/// </summary>
public enum QuestTypes { PlayGames, PlayGamesWithFriends, WinGames, WinPerfectGames }

/// <summary>
/// The ints are the CloudScript "Enum" codes; None is never shown.
/// </summary>
public enum AchievementTypes { None = -1, MakeFriends, BuyUpgrades, ShareGame }

/// <summary>
/// Trophies is the only member and is 0, so a new StatsData's TypeOfStat is already Trophies.
/// </summary>
public enum StatsType { Trophies }

// Analytics: the value names are the event names and keys.
public enum AnalyticsEvent { FTUE, Gameplay, GamePerformance, Matchmaking, UI, Social, Ads, Monetization }

/// <summary>
/// Implicit values from Gametime = 0 to LoserAttachmentType = 16.
/// </summary>
public enum GameplayEvent
{
    Gametime, TotalGameTime, NumberOfTapMoveCommandsIssued, NumberOfDragMoveCommandsIssued, NumberOfShootCommandsIssued,
    NumberOfPowerUpsCollected, NumberOfPowerUpsSpawned, BotType, TankType, EnemyTankType, GameResult, WasWinnerHost,
    WinnerHPRemaining, WinnerNumberOfUpgrades, LoserNumberOfUpgrades, WinnerAttachmentType, LoserAttachmentType
}

public enum GamePerformanceEvent { ConnectionType, Ping, LowestFPS, HighestFPS, AverageFPS, GameUnsuccessful }

public enum MatchmakingEvent { PlayerRematch, PlayerRematchCancel, FindOpponentTime, FindOpponentCancelTime }

public enum FTUEEvent { FirstTimeGameLoaded, EnemyTankDestroyed, FirstMatchComplete, NameEntrySuccessful }

public enum UIEvent
{
    LoadSuccessful, UpdateBuildPressed, OpenedFriendWindow, OpenedGarageWindow, OpenedLeaderboard, OpenedPurchaseWindow,
    OpenedQuestsWindow, OpenedShareWindow, OpenedTankInfoWindow, OpenedUpgradeWindow, TankScrolled, TankSelected,
    SkinSelected, IsSelectedSkinOwned
}

public enum SocialEvent
{
    FirstLoginOfDay, MainMenuFriendAdded, PostGameFriendAdded, FriendAddUnsuccessful,
    InviteSent, InviteAccepted, InviteDeclined, InviteCancelled
}

public enum AdEvent { InsufficientGems, BuyPanel, OfferPanel, PostGamePanel }

public enum MonetizationEvent { AdWatched }

/// <summary>
/// What the player lacked gems for.
/// </summary>
public enum InsufficientGemsType { None, Tank, Skin, Upgrade, Attachment }

/// <summary>
/// None is 0, so a CurrencyPackInfo whose Type was never set reads as None rather than as a pack
/// size.
/// </summary>
public enum IAPType { None, SmallCurrency, MediumCurrency, LargeCurrency }

/// <summary>
/// None is 0, the value of an unset transaction type.
/// </summary>
public enum TransactionType { None, Tank, Skin, Upgrade, Gems, Ads, Quests, Buff }

/// <summary>
/// None is 0, so a button state that was never assigned is None rather than Owned.
/// </summary>
public enum SmartButtonState { None, Owned, BuyTank, BuySkin }

/// <summary>
/// Drawn with Random.Range(1, 5), so the four stats are 1 to 4.
/// </summary>
public enum TankStatType { None, HitPoints, Damage, Speed, AbilityPower }

/// <summary>
/// Top100 is 0, so an unset leaderboard view is Top100.
/// </summary>
public enum LeaderboardState { Top100, AroundMe, Friends }

public enum AppEntryType { Normal, LocalNotif, PushNotif }

public enum CustomNotificationType { NewQuestAvailable, QuestSlotsFull, Repeatable }

// MyTween's settings.
public enum TweenType { TO, FROM }

/// <summary>
/// RectXY is 0, so an unset target is RectXY.
/// </summary>
public enum TweenTarget { RectXY, RectScale, TransformScale, RectRotation, Alpha, TransformPosXYZ, TransformRotation }

/// <summary>
/// ANY is 0, the value an unset UIState field holds.
/// </summary>
public enum UIState { ANY, SHOWN, HIDDEN }

/// <summary>
/// NONE is 0, so a colour tween with an unset target reads as NONE.
/// </summary>
public enum ColourTweenTarget { NONE, SelfCanvasGroup, TargetCanvasGroup, SelfImage, TargetImage, SelfText, SelfButton, TargetButton }

/// <summary>
/// OnStart is 0, the default for an unset field.
/// </summary>
public enum TweenEvent { OnStart, OnComplete }

#endregion
