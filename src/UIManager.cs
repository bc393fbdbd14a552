/*
 * Drives the game's menus and panels by broadcasting UIEventName values through the OnUIEvent
 * delegate, to which any listener can subscribe. Most button handlers turn a press into one or
 * more enter/exit events, and several also send an analytics event through PlayfabManager. Awake
 * subscribes TransactionEvent, so a TRANSACTION_ENTER event is routed into TransactionSuccessful,
 * which chooses follow-up events from CurrentTransactionType and then resets it. Match flow is
 * timed with Invoke: StartOnMatchMakingEnd schedules the attachment screen, and ShowCountdown
 * chains ShowThree through HideFight into INGAME_ENTER. Tank preview objects are switched on and
 * off by index from currentTankIndex, and DOTween animations can be forced to finish early.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : Singleton<UIManager>
{
    /// <summary>
    /// Signature for listeners on the UI event bus; each listener receives every event and filters
    /// by name, as TransactionEvent does.
    /// </summary>
    public delegate void UIEventHandler(UIEventName eventName);
    public delegate void UIObjectEventHandler(UIEventName eventName, UnityEngine.Object thisObject);

    /// <summary>
    /// The event bus. It is invoked with no null check, so it relies on Awake having added
    /// TransactionEvent first; calling any handler here before Awake runs would throw on a null
    /// delegate.
    /// </summary>
    public UIEventHandler OnUIEvent;
    public UIEventHandler OnUIObjectEvent;

    public LeaderboardView LeaderboardViewObject;
    /// <summary>
    /// Index of the selected preview tank. Only the values 0 to 3 produce a SELECT_TANK event in
    /// MoveTanks, and the value is also used as an index into tanks.
    /// </summary>
    public int currentTankIndex;
    public int currentSkinIndex;
    [Tooltip("These numbers need to match with Rapid Rings Index.")]
    public int maxTanksIndex = 3;
    public Text LeaderboardTopicText;
    public Text TankNameText;
    public Text TrophiesCountText;
    public CurrencyUpdate CurrencyCountText;
    public Text TankCostText;
    public Text MatchMakingSelfNameText;
    public Text MatchMakingSelfTankNameText;
    public Text MatchMakingEnemyNameText;
    public Text MatchMakingEnemyTankNameText;
    public Text MatchMakingStatusText;
    public Text PostGameResultText;
    /// <summary>
    /// Filled once in Start from GameManager.PostGameMessages at the same positions, so that list
    /// must have at least as many entries as this array.
    /// </summary>
    public Text[] PostGameChatBubbleTexts;
    public PostGameInfoPanel PostGameSelfInfo;
    public PostGameInfoPanel PostGameOpponentInfo;
    public PostGameAddFriendButton PostGameFriendButton;
    public InputField NewFriendTextField;
    public QuestNotificationElement QuestNotifElement;
    public Text NameTextField;
    public FillFollow loadingBarFill;
    public Text LoadingBarText;
    public GameObject[] tanks;
    public FriendsButtonInfo FriendsButtonNotification;
    public bool IsDebug = false;

    // in-game UI
    public FollowTransformWidget SelfHealthBar;
    public FollowTransformWidget EnemyHealthBar;
    public FloatingTextLabel SelfFloatingText;
    public FloatingTextLabel EnemyFloatingText;
    public FloatingTextLabel VisibilityFloatingText;

    public Text BuyConfirmationMessageText;
    /// <summary>
    /// Must be set before TRANSACTION_ENTER is raised, because TransactionSuccessful reads it to
    /// pick the follow-up event and then sets it back to None.
    /// </summary>
    public TransactionType CurrentTransactionType;

    public ImplodingEmitter gemsParticles;

    public BuyGemsPanel GemsPanel;

    public BoosterButtonPanel BoosterButton;
    public OfferPanel PostGameOfferPanel;
    public Button EnterNamePanelSubmitButton;
    public Text MatchmakingTipsText;
    public Text TankUnlockPanelTankName;
    public Text GemsEarnedPanelGemsAmount;
    public Text SkinUnlockPanelTankName;
    public Text GameVersionText;
    public Text ServerRegionText;
    public Text FriendUserNotFoundText;
    /// <summary>
    /// Set true only by OnGarageButtonPressed and cleared by OnTankSelectionClosed;
    /// OnTankSelectionOpen leaves it unchanged.
    /// </summary>
    public bool IsGarageOpen;

    public SocialLoginButton SocialLoginButtonObject;
    public SocialFoundAccount SocialFoundAccountPanel;
    public SocialOverWriteAccount SocialOverWriteAccountPanel;

    public void Awake()
    {
        // Configures DOTween before any tween is created: tween recycling on, safe mode off, and
        // only errors logged.
        DOTween.Init(true, false, LogBehaviour.ErrorsOnly);
        // Subscribing here is what makes OnUIEvent non-null for every later call in this class.
        OnUIEvent += TransactionEvent;
    }
    void Start()
    {
        // Copies each preset post-game message into its chat bubble by matching position.
        for (int i = 0; i < PostGameChatBubbleTexts.Length; i++)
        {
            PostGameChatBubbleTexts[i].text = GameManager.Instance.PostGameMessages[i].Message;
        }
    }

    public void OnMainMenuEnter()
    {
        // SPLASH_EXIT is raised before MAINMENU_ENTER, so listeners close the splash before the
        // menu opens.
        UIManager.Instance.OnUIEvent(UIEventName.SPLASH_EXIT);
        UIManager.Instance.OnUIEvent(UIEventName.MAINMENU_ENTER);
    }

    public void OnSelfChatPressed()
    {
        OnUIEvent(UIEventName.POSTGAME_SELF_CHAT_WHEEL_ENTER);
        OnUIEvent(UIEventName.POSTGAME_SELF_MESSAGE_EXIT);
    }


    public void OnFTUEShopButtonPressed()
    {
        // Acts only during the first-game tutorial step. After the state moves to EnterName, later
        // presses do nothing, so the FirstMatchComplete analytics event is sent once per move out
        // of that step.
        if (FTUEManager.Instance.CurrentFTUEState == FTUEState.FirstGame)
        {
            FTUEManager.Instance.ChangeFTUEState(FTUEState.EnterName);

            // Analytics payloads in this class use a single key, the enum member's name, mapped to
            // true.
            Dictionary<string, object> eventProperties = new Dictionary<string, object>();
            eventProperties.Add(FTUEEvent.FirstMatchComplete.ToString(), true);
            PlayfabManager.Instance.RaiseAnalyticsEvent(AnalyticsEvent.FTUE, eventProperties);
        }
    }

    public void OnSelfChatMessageSent()
    {
        OnUIEvent(UIEventName.POSTGAME_SELF_CHAT_WHEEL_EXIT);
    }

    public void OnShowInviteToaster()
    {
        OnUIEvent(UIEventName.INVITE_TOASTER_ENTER);
    }

    public void OnHideInviteToaster()
    {
        OnUIEvent(UIEventName.INVITE_TOASTER_EXIT);
    }

    public void Update()
    {
        // Q is checked before the debug gate and returns, so in any build a Q release raises only
        // BOOSTER_ACTIVATED in that frame.
        if (Input.GetKeyUp(KeyCode.Q))
        {
            OnUIEvent(UIEventName.BOOSTER_ACTIVATED);
            return;
        }

        // The remaining key checks let a developer preview panels and flow steps by raising their
        // events directly. They run only when IsDebug is set in the inspector.
        if (!IsDebug)
        {
            return;
        }


        // Several keys are tested in more than one block, and each matching block fires in the
        // order written; a W release, for example, raises SKIN_UNLOCK_EXIT, OFFER_PANEL_EXIT,
        // BOOSTER_PANEL_EXIT, INVITE_TOASTER_EXIT, MAINMENU_EXIT and MATCHMAKING_ENTER in that
        // frame.
        if (Input.GetKeyUp(KeyCode.Q))
        {
            OnUIEvent(UIEventName.SKIN_UNLOCK_ENTER);
        }
        if (Input.GetKeyUp(KeyCode.W))
        {
            OnUIEvent(UIEventName.SKIN_UNLOCK_EXIT);
        }

        if (Input.GetKeyUp(KeyCode.Q))
        {
            OnUIEvent(UIEventName.OFFER_PANEL_ENTER);
        }
        if (Input.GetKeyUp(KeyCode.W))
        {
            OnUIEvent(UIEventName.OFFER_PANEL_EXIT);
        }

        if (Input.GetKeyUp(KeyCode.Q))
        {
            OnUIEvent(UIEventName.BOOSTER_PANEL_ENTER);
        }
        if (Input.GetKeyUp(KeyCode.W))
        {
            OnUIEvent(UIEventName.BOOSTER_PANEL_EXIT);
        }

        if (Input.GetKeyUp(KeyCode.E))
        {
            OnUIEvent(UIEventName.RESULT_GAME_DRAWN);
        }
        if (Input.GetKeyUp(KeyCode.R))
        {
            OnUIEvent(UIEventName.POSTGAME_EXIT);
        }

        if (Input.GetKeyUp(KeyCode.Q))
        {
            OnUIEvent(UIEventName.NOTIF_TOASTER_ENTER);
        }
        if (Input.GetKeyUp(KeyCode.Q))
        {
            OnUIEvent(UIEventName.INVITE_TOASTER_ENTER);
        }
        if (Input.GetKeyUp(KeyCode.W))
        {
            OnUIEvent(UIEventName.INVITE_TOASTER_EXIT);
        }
        if (Input.GetKeyUp(KeyCode.Q))
        {
            UIManager.Instance.OnUIEvent(UIEventName.SPLASH_EXIT);
            UIManager.Instance.OnUIEvent(UIEventName.MAINMENU_ENTER);
        }
        if (Input.GetKeyUp(KeyCode.W))
        {
            UIManager.Instance.OnUIEvent(UIEventName.MAINMENU_EXIT);
            UIManager.Instance.OnUIEvent(UIEventName.MATCHMAKING_ENTER);
        }
        if (Input.GetKeyUp(KeyCode.E))
        {
            UIManager.Instance.OnUIEvent(UIEventName.MATCHMAKING_EXIT);
        }
        if (Input.GetKeyUp(KeyCode.R))
        {
            UIManager.Instance.OnUIEvent(UIEventName.POSTGAME_ENTER);
        }
        if (Input.GetKeyUp(KeyCode.T))
        {
            UIManager.Instance.OnUIEvent(UIEventName.POSTGAME_EXIT);
        }

        if (Input.GetKeyUp(KeyCode.Y))
        {
            UIManager.Instance.OnUIEvent(UIEventName.PROCESSING_ENTER);
        }
        if (Input.GetKeyUp(KeyCode.U))
        {
            UIManager.Instance.OnUIEvent(UIEventName.PROCESSING_SUCCEEDED);
        }
        if (Input.GetKeyUp(KeyCode.I))
        {
            UIManager.Instance.OnUIEvent(UIEventName.PROCESSING_FAILED);
        }
        if (Input.GetKeyUp(KeyCode.O))
        {
            UIManager.Instance.OnUIEvent(UIEventName.PROCESSING_EXIT);
        }

        if (Input.GetKeyUp(KeyCode.Alpha2))
        {
            UIManager.Instance.OnUIEvent(UIEventName.COUNTDOWN_2);
        }
        if (Input.GetKeyUp(KeyCode.Alpha3))
        {
            // Simulates the end of the countdown by sending its last three events in the same
            // order HideFight and ShowOne use.
            UIManager.Instance.OnUIEvent(UIEventName.COUNTDOWN_1);
            UIManager.Instance.OnUIEvent(UIEventName.COUNTDOWN_EXIT);
            UIManager.Instance.OnUIEvent(UIEventName.INGAME_ENTER);
        }
        if (Input.GetKeyUp(KeyCode.Alpha4))
        {
            UIManager.Instance.OnUIEvent(UIEventName.COUNTDOWN_FIGHT);
        }

        if (Input.GetKeyUp(KeyCode.A))
        {
            UIManager.Instance.OnUIEvent(UIEventName.INGAME_EXIT);
        }

        if (Input.GetKeyUp(KeyCode.P))
        {
            UIManager.Instance.OnUIEvent(UIEventName.POSTGAME_ENTER);
        }
        if (Input.GetKeyUp(KeyCode.O))
        {
            UIManager.Instance.OnUIEvent(UIEventName.POSTGAME_EXIT);
        }

        // The number keys 6 to 9 use GetKeyDown, so they fire on press, while the other debug keys
        // fire on release.
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            UIManager.Instance.OnUIEvent(UIEventName.LEADERBOARD_ENTER);
        }
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            UIManager.Instance.OnUIEvent(UIEventName.LEADERBOARD_EXIT);
        }

        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            UIManager.Instance.OnUIEvent(UIEventName.INVITESPANEL_ENTER);
        }
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            UIManager.Instance.OnUIEvent(UIEventName.INVITESPANEL_EXIT);
        }

        if (Input.GetKeyUp(KeyCode.B))
        {
            UIManager.Instance.OnUIEvent(UIEventName.BUY_ENTER);
        }
        if (Input.GetKeyUp(KeyCode.N))
        {
            UIManager.Instance.OnUIEvent(UIEventName.BUY_EXIT);
        }

        if (Input.GetKeyUp(KeyCode.T))
        {
        }

        if (Input.GetKeyUp(KeyCode.S))
        {
            UIManager.Instance.OnUIEvent(UIEventName.SETTINGS_ENTER);
        }
        if (Input.GetKeyUp(KeyCode.D))
        {
            UIManager.Instance.OnUIEvent(UIEventName.SETTINGS_EXIT);
        }

        if (Input.GetKeyUp(KeyCode.K))
        {
            UIManager.Instance.OnUIEvent(UIEventName.RESULT_GAME_WON);
        }
        if (Input.GetKeyUp(KeyCode.L))
        {
            UIManager.Instance.OnUIEvent(UIEventName.RESULT_GAME_LOST);
        }

        if (Input.GetKeyUp(KeyCode.U))
        {
            UIManager.Instance.OnUIEvent(UIEventName.REMATCH_SENT);
        }
        if (Input.GetKeyUp(KeyCode.I))
        {
            UIManager.Instance.OnUIEvent(UIEventName.REMATCH_DECLINED);
        }
        if (Input.GetKeyUp(KeyCode.Y))
        {
            UIManager.Instance.OnUIEvent(UIEventName.REMATCH_RECIEVED);
        }
        if (Input.GetKeyUp(KeyCode.J))
        {
            UIManager.Instance.OnUIEvent(UIEventName.REMATCH_ACCEPTED);
        }

        if (Input.GetKeyUp(KeyCode.C))
        {
            OnInsufficientCoinsEnter();
        }

        if(Input.GetKeyUp(KeyCode.Z))
        {
            OnNoInternetDetected();
        }

        if(Input.GetKeyUp(KeyCode.X))
        {
            OnNoInternetResolved();
        }

        if(Input.GetKeyUp(KeyCode.V))
        {
            OnOldVersionDetected();
        }

        // Alpha0 finishes every playing tween and also cancels pending Invoke calls, which halts
        // the countdown chain and any scheduled OnMatchMakingEnd.
        if(Input.GetKeyUp(KeyCode.Alpha0))
        {
            CompleteCurrentAnimations();
        }
    }

    public void OnRoomNotFoundEnter()
    {
        // The quest panel is closed before the room-not-found notice opens, so the two are not
        // shown together.
        OnQuestPanelClose();

        UIManager.Instance.OnUIEvent(UIEventName.ROOM_NOT_FOUND_ENTER);
    }

    public void OnRoomNotFoundExit()
    {
        UIManager.Instance.OnUIEvent(UIEventName.ROOM_NOT_FOUND_EXIT);
    }

    public void OnCommunityOpen()
    {
        UIManager.Instance.OnUIEvent(UIEventName.COMMUNITY_ENTER);
    }

    public void OnCommunityClosed()
    {
        UIManager.Instance.OnUIEvent(UIEventName.COMMUNITY_EXIT);
    }

    public void OnQuestPanelOpen(bool isAuto = false)
    {
        // Only a user-opened quest panel is counted in analytics; an automatic open (isAuto true)
        // skips the event but still refreshes quests.
        if (!isAuto)
        {
            Dictionary<string, object> eventProperties = new Dictionary<string, object>();
            eventProperties.Add(UIEvent.OpenedQuestsWindow.ToString(), true);
            PlayfabManager.Instance.RaiseAnalyticsEvent(AnalyticsEvent.UI, eventProperties);
        }

        RewardsManager.Instance.RefreshQuests();
        OnUIEvent(UIEventName.QUESTPANEL_ENTER);
    }

    public void OnQuestPanelClose()
    {
        OnUIEvent(UIEventName.QUESTPANEL_EXIT);
    }

    public void OnCurrencyPurchasedSuccess()
    {
    }

    public void OnBuyConfirmationYes()
    {
        OnUIEvent(UIEventName.BUYCONFIRMATIONPANEL_EXIT);
    }

    public void OnBuyConfirmationNo()
    {
        OnUIEvent(UIEventName.BUYCONFIRMATIONPANEL_EXIT);
    }

    /// <summary>
    /// Jumps every playing tween to its end state, not only the tweens owned by this object.
    /// CancelInvoke then stops every pending Invoke on this component, including the countdown
    /// steps and OnMatchMakingEnd.
    /// </summary>
    public void CompleteCurrentAnimations()
    {
        List<Tween> tweens = DOTween.PlayingTweens();

        // The null check covers the case where DOTween.PlayingTweens returns null instead of an
        // empty list when nothing is playing.
        if (tweens != null)
        {
            foreach (var item in tweens)
            {
                item.Complete();
            }
        }

        CancelInvoke();
    }
    /// <summary>
    /// Finishes playing tweens in the same way as CompleteCurrentAnimations but leaves scheduled
    /// Invoke calls running, so a countdown in progress continues.
    /// </summary>
    public void CompleteTankAnimations()
    {
        List<Tween> tweens = DOTween.PlayingTweens();

        if (tweens != null)
        {
            foreach (var item in tweens)
            {
                item.Complete();
            }
        }
    }

    public void OnFriendsListOpen()
    {
        Dictionary<string, object> eventProperties = new Dictionary<string, object>();
        eventProperties.Add(UIEvent.OpenedFriendWindow.ToString(), true);
        PlayfabManager.Instance.RaiseAnalyticsEvent(AnalyticsEvent.UI, eventProperties);

        UIManager.Instance.OnUIEvent(UIEventName.FRIENDSLIST_OPEN);
        // Opening the friends list also closes the game-mode selector.
        UIManager.Instance.OnUIEvent(UIEventName.GAME_MODE_EXIT);
    }

    public void OnFriendsListClose()
    {
        UIManager.Instance.OnUIEvent(UIEventName.FRIENDSLIST_CLOSE);
    }

    public void SetTankAsVisible(int index)
    {
        // Turns on only the tank at index and never turns others off. An index that matches no
        // position, such as -1, activates nothing.
        for (int i = 0; i < tanks.Length; i++)
        {
            if (i == index)
            {
                tanks[i].SetActive(true);
            }
        }
    }

    public void SetAllTanksVisibleBut(int index)
    {
        for (int i = 0; i < tanks.Length; i++)
        {
            if (i != index)
            {
                tanks[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Turns off every tank except index. Passing -1 turns all of them off, because no position
    /// equals -1.
    /// </summary>
    public void SetTanksAsInvisibleBut(int index)
    {
        for (int i = 0; i < tanks.Length; i++)
        {
            if (i != index)
            {
                tanks[i].SetActive(false);
            }
        }
    }

    public void OnQuestNotificationShow()
    {
        UIManager.Instance.OnUIEvent(UIEventName.NOTIFICATION_QUEST_ENTER);
    }

    public void OnQuestNotificationHide()
    {
        UIManager.Instance.OnUIEvent(UIEventName.NOTIFICATION_QUEST_EXIT);
    }

    /// <summary>
    /// Raises the selection event for indexes 0 to 3, then hides every tank and shows the current
    /// one. For example, with currentTankIndex 2 and four tanks, it raises SELECT_TANK_2,
    /// deactivates tanks 0 to 3 and reactivates tank 2. An index above 3 raises no event; it still
    /// deactivates every tank and, when it lies inside tanks, reactivates that one.
    /// </summary>
    public void MoveTanks()
    {
        if (currentTankIndex == 0)
        {
            OnUIEvent(UIEventName.SELECT_TANK_0);

        }
        if (currentTankIndex == 1)
        {
            OnUIEvent(UIEventName.SELECT_TANK_1);
        }
        if (currentTankIndex == 2)
        {
            OnUIEvent(UIEventName.SELECT_TANK_2);

        }
        if (currentTankIndex == 3)
        {
            OnUIEvent(UIEventName.SELECT_TANK_3);

        }

        SetTanksAsInvisibleBut(-1);
        SetTankAsVisible(currentTankIndex);
    }

    public void OnGarageButtonPressed()
    {
        // Unlike OnTankSelectionOpen, this path marks the garage as open; both send the same
        // OpenedGarageWindow analytics event.
        IsGarageOpen = true;
        OnUIEvent(UIEventName.GARAGE_ENTER);
        OnUIEvent(UIEventName.GAME_MODE_EXIT);
        OnUIEvent(UIEventName.MAINMENU_EXIT);

        Dictionary<string, object> eventProperties = new Dictionary<string, object>();
        eventProperties.Add(UIEvent.OpenedGarageWindow.ToString(), true);
        PlayfabManager.Instance.RaiseAnalyticsEvent(AnalyticsEvent.UI, eventProperties);

        // Tank states are refreshed before OnTankClicked(null) is called.
        TankManager.Instance.UpdateTankStates();
        TankManager.Instance.OnTankClicked(null);
    }

    public void OnGameModeSelectOpen()
    {
        UIManager.Instance.OnUIEvent(UIEventName.GAME_MODE_ENTER);
    }

    public void OnGameModeSelectClose()
    {
        UIManager.Instance.OnUIEvent(UIEventName.GAME_MODE_EXIT);
    }

    public void OnTankSelectionOpen()
    {
        UIManager.Instance.OnUIEvent(UIEventName.MAINMENU_TANK_SELECT_OPEN);
        UIManager.Instance.OnUIEvent(UIEventName.GAME_MODE_EXIT);
        UIManager.Instance.OnUIEvent(UIEventName.MAINMENU_EXIT);

        Dictionary<string, object> eventProperties = new Dictionary<string, object>();
        eventProperties.Add(UIEvent.OpenedGarageWindow.ToString(), true);
        PlayfabManager.Instance.RaiseAnalyticsEvent(AnalyticsEvent.UI, eventProperties);

        TankManager.Instance.UpdateTankStates();

        TankManager.Instance.OnTankClicked(null);

    }

    public void OnTankSelectionClosed()
    {
        IsGarageOpen = false;
        // Tank and skin state is reset before the main menu is re-entered, and IsGarageOpen is
        // cleared whichever of the two opening paths was used.
        TankManager.Instance.ResetTanksAndSkins();
        UIManager.Instance.OnUIEvent(UIEventName.MAINMENU_TANK_SELECT_CLOSE);
        UIManager.Instance.OnUIEvent(UIEventName.MAINMENU_ENTER);
    }

    /// <summary>
    /// Closes every panel that could cover the friends list and then opens it. EXIT events are
    /// raised whether or not each panel is open, so listeners must accept an EXIT for a panel that
    /// is already closed. OnTankSelectionClosed also raises MAINMENU_ENTER along the way.
    /// </summary>
    public void OnInvitesToasterPressed()
    {
        OnLeaderboardExit();
        OnTankSelectionClosed();
        OnQuestPanelClose();
        OnBuyPanelClosedPressed();
        OnTankUpgradeClosePressed();
        HideTankInfoPanel();
        OnInsufficientCoinsExit();
        OnBuyConfirmationNo();
        OnFriendsListOpen();
    }

    public void SelectTank0()
    {
        currentTankIndex = 0;
        MoveTanks();
    }

    public void SelectTank1()
    {

        currentTankIndex = 1;
        MoveTanks();
    }

    public void SelectTank2()
    {
        currentTankIndex = 2;
        MoveTanks();
    }

    public void SelectTank3()
    {
        currentTankIndex = 3;
        MoveTanks();
    }

    public void ChooseDefaultSkin()
    {
        // -1 is the value passed to GameManager.SelectSkin for the default skin and 0 for the
        // unlockable skin.
        currentSkinIndex = -1;
        GameManager.Instance.SelectSkin(currentSkinIndex);
    }

    public void ChooseUnlockableSkin()
    {
        currentSkinIndex = 0;
        GameManager.Instance.SelectSkin(currentSkinIndex);
    }

    public void OnEnterPressed()
    {
        OnUIEvent(UIEventName.MAINMENU_ENTER);
        MoveTanks();
    }

    public void OnTankUpgradeOpenPressed()
    {
        UIManager.Instance.OnUIEvent(UIEventName.TANK_UPGRADE_ENTER);

        Dictionary<string, object> eventProperties = new Dictionary<string, object>();
        eventProperties.Add(UIEvent.OpenedUpgradeWindow.ToString(), true);
        PlayfabManager.Instance.RaiseAnalyticsEvent(AnalyticsEvent.UI, eventProperties);
    }

    public void OnTankUpgradeClosePressed()
    {
        UIManager.Instance.OnUIEvent(UIEventName.TANK_UPGRADE_EXIT);
    }

    /// <summary>
    /// Returns to the menu, cancels matchmaking, then MoveTanks hides every tank and shows the
    /// selected one again.
    /// </summary>
    public void OnCancelPressed()
    {
        UIManager.Instance.OnUIEvent(UIEventName.MAINMENU_ENTER);
        SetTankAsVisible(-1);
        UIManager.Instance.OnUIEvent(UIEventName.MATCHMAKING_CANCEL);
        MoveTanks();
    }

    public void OnExitPressed()
    {

    }

    public void OnBuyCoinsButtonPressed()
    {
        Dictionary<string, object> eventProperties = new Dictionary<string, object>();
        eventProperties.Add(UIEvent.OpenedPurchaseWindow.ToString(), true);
        PlayfabManager.Instance.RaiseAnalyticsEvent(AnalyticsEvent.UI, eventProperties);
        OnUIEvent(UIEventName.BUY_ENTER);
    }

    public void OnBuyPanelClosedPressed()
    {
        OnUIEvent(UIEventName.BUY_EXIT);
    }

    public void OnIngameInternetDC()
    {
        UIManager.Instance.OnUIEvent(UIEventName.NOTIFICATION_GAME_DISCONNECTED_ENTER);
    }

    /// <summary>
    /// After hiding the disconnect notice, this closes the application; Application.Quit has no
    /// effect when running in the Unity Editor.
    /// </summary>
    public void OnIngameInternetDCCancelPressed()
    {
        UIManager.Instance.OnUIEvent(UIEventName.NOTIFICATION_GAME_DISCONNECTED_EXIT);
        Application.Quit();
    }

    public void OnPostGameBack()
    {
        OnUIEvent(UIEventName.POSTGAME_EXIT);
    }

    public void OnRematchSent()
    {
        OnUIEvent(UIEventName.REMATCH_SENT);
    }

    public void OnRematchRecieved()
    {
        OnUIEvent(UIEventName.REMATCH_RECIEVED);
    }

    public void OnRematchAccept()
    {
        OnUIEvent(UIEventName.POSTGAME_EXIT);
    }

    public void OnRematchCancel()
    {
        OnUIEvent(UIEventName.POSTGAME_EXIT);
    }

    public void OnInsufficientCoinsEnter()
    {
        UIManager.Instance.OnUIEvent(UIEventName.INSUFFICIENT_COINS_ENTER);
    }

    public void ShowTankInfoPanel()
    {
        OnUIEvent(UIEventName.TANK_INFO_PANEL_ENTER);
    }

    public void HideTankInfoPanel()
    {
        OnUIEvent(UIEventName.TANK_INFO_PANEL_EXIT);
    }

    /// <summary>
    /// The buy panel is opened before INSUFFICIENT_COINS_YES is raised.
    /// </summary>
    public void OnInsufficientCoinsYes()
    {
        UIManager.Instance.OnUIEvent(UIEventName.BUY_ENTER);
        UIManager.Instance.OnUIEvent(UIEventName.INSUFFICIENT_COINS_YES);
    }

    public void OnInsufficientCoinsExit()
    {
        UIManager.Instance.OnUIEvent(UIEventName.INSUFFICIENT_COINS_EXIT);
    }

    public void OnNoInternetDetected()
    {
        OnUIEvent(UIEventName.NO_INTERNET_ENTER);
    }

    /// <summary>
    /// Despite the name, this retries instead of quitting: it raises NO_INTERNET_RETRY and
    /// reconnects both the chat service and the game connection.
    /// </summary>
    public void OnNoInternetQuit()
    {
        OnUIEvent(UIEventName.NO_INTERNET_RETRY);
        PlayfabManager.Instance.Messages.LoginToPhotonChat();
        GameManager.Instance.ConnectToPhoton();
    }

    public void OnNoInternetResolved()
    {
        OnUIEvent(UIEventName.NO_INTERNET_EXIT);
    }

    public void OnOldVersionDetected()
    {
        OnUIEvent(UIEventName.OLD_VERSION_ENTER);
    }

    public void OnOldVersionUpdate()
    {
        Dictionary<string, object> eventProperties = new Dictionary<string, object>();
        eventProperties.Add(UIEvent.UpdateBuildPressed.ToString(), true);
        PlayfabManager.Instance.RaiseAnalyticsEvent(AnalyticsEvent.UI, eventProperties);
        // Sends the user to the store page whose link comes from the title data loaded by
        // PlayfabManager.
        Application.OpenURL(PlayfabManager.Instance.TitleData.MarketLink);
    }

    public void OnSettingsOpened()
    {
        UIManager.Instance.OnUIEvent(UIEventName.SETTINGS_ENTER);
    }
    
    public void OnSettingsClosed()
    {
        UIManager.Instance.OnUIEvent(UIEventName.SETTINGS_EXIT);
    }

    public void OnPlayButtonPressed()
    {
        // Finishes running tweens so the tank previews settle at their end state before the menu
        // closes; pending Invoke calls are left running.
        CompleteTankAnimations();
        OnUIEvent(UIEventName.MAINMENU_EXIT);
        OnUIEvent(UIEventName.MATCHMAKING_ENTER);

        AudioManager.Instance.PlayCharacteVO(CharacterVOType.TankChosen);
    }

    /// <summary>
    /// Invite and accept both skip matchmaking and go straight to tank selection, after settling
    /// tweens.
    /// </summary>
    public void OnInviteButtonPressed()
    {
        CompleteTankAnimations();

        OnTankSelectionOpen();
    }

    public void OnAcceptButtonPressed()
    {
        CompleteTankAnimations();

        OnTankSelectionOpen();
    }

    public void OnDeclineButtonPressed()
    {
        OnCancelPressed();
    }

    public void OnInviteDeclined()
    {
        UIManager.Instance.OnUIEvent(UIEventName.MATCHMAKING_REFUSED);
    }

    public void OnMatchMakingSuccess()
    {
        OnUIEvent(UIEventName.MATCHMAKING_OPPONENTFOUND);
    }

    public void StartOnMatchMakingEnd()
    {
        // Invoke finds the method by its name string, so renaming OnMatchMakingEnd requires
        // updating the string. CompleteCurrentAnimations cancels this call if it runs within the
        // 2.5 seconds.
        Invoke("OnMatchMakingEnd", 2.5f);
    }

    /// <summary>
    /// Runs 2.5 seconds after StartOnMatchMakingEnd. It starts the attachment-choosing countdown,
    /// swaps matchmaking for the attachment screen and hides every tank except the current one
    /// without activating that one.
    /// </summary>
    void OnMatchMakingEnd()
    {
        GameManager.Instance.StartAttachmentChoosingCountdown();
        UIManager.Instance.OnUIEvent(UIEventName.MATCHMAKING_EXIT);
        UIManager.Instance.OnUIEvent(UIEventName.EQUIP_ATTACHMENTS_ENTER);
        EquipAttachments.Instance.ShowAllAttachments();
        SetTanksAsInvisibleBut(currentTankIndex);
    }

    /// <summary>
    /// First step of a timed chain: ShowThree after 1s, ShowTwo 1s later, ShowOne 1s later,
    /// ShowFight 1s later and HideFight 0.5s later. INGAME_ENTER therefore arrives 4.5 seconds
    /// after this call unless CompleteCurrentAnimations cancels the chain.
    /// </summary>
    public void ShowCountdown()
    {
        UIManager.Instance.OnUIEvent(UIEventName.EQUIP_ATTACHMENTS_EXIT);
        UIManager.Instance.OnUIEvent(UIEventName.COUNTDOWN_ENTER);
        GameManager.Instance.CrowdParticles.Play();

        // Attachments stay visible during the countdown while the tutorial is unfinished and are
        // hidden only once the tutorial state is Finished.
        if (FTUEManager.Instance.CurrentFTUEState == FTUEState.Finished)
        {
            EquipAttachments.Instance.HideAllAttachments();
        }

        Invoke("ShowThree", 1f);
    }

    void ShowThree()
    {
        // The countdown sound and the in-game music both start on the "3" step, not when
        // ShowCountdown is called.
        AudioManager.Instance.PlayClip(SFXType.Countdown);
        AudioManager.Instance.PlayBGM(BGMType.InGame);
        UIManager.Instance.OnUIEvent(UIEventName.COUNTDOWN_3);
        Invoke("ShowTwo", 1f);
    }

    void ShowTwo()
    {
        UIManager.Instance.OnUIEvent(UIEventName.COUNTDOWN_2);
        Invoke("ShowOne", 1f);
    }

    void ShowOne()
    {
        UIManager.Instance.OnUIEvent(UIEventName.COUNTDOWN_1);
        Invoke("ShowFight", 1f);
    }

    void ShowFight()
    {
        UIManager.Instance.OnUIEvent(UIEventName.COUNTDOWN_FIGHT);
        Invoke("HideFight", 0.5f);
    }

    /// <summary>
    /// End of the countdown chain: the match-start voice line plays, then the countdown closes and
    /// in-game UI opens.
    /// </summary>
    void HideFight()
    {
        AudioManager.Instance.PlayCharacteVO(CharacterVOType.MatchStart);

        UIManager.Instance.OnUIEvent(UIEventName.COUNTDOWN_EXIT);
        UIManager.Instance.OnUIEvent(UIEventName.INGAME_ENTER);
    }

    public void EnterName()
    {
    }
    
    public void OnLeaderboardEnter()
    {
        UIManager.Instance.OnUIEvent(UIEventName.LEADERBOARD_ENTER);

        Dictionary<string, object> eventProperties = new Dictionary<string, object>();
        eventProperties.Add(UIEvent.OpenedLeaderboard.ToString(), true);
        PlayfabManager.Instance.RaiseAnalyticsEvent(AnalyticsEvent.UI, eventProperties);
    }

    public void OnLeaderboardExit()
    {
        UIManager.Instance.OnUIEvent(UIEventName.LEADERBOARD_EXIT);
    }

    public void PlayGemsAnimation()
    {
        UIManager.Instance.OnUIEvent(UIEventName.GEM_CREDIT_SUCCESS);

        // Raises GEM_CREDIT_SUCCESS before starting the particle effect.
        gemsParticles.StartCoinsParticle(0);
    }

    public void TransactionSuccessful()
    {


        // Runs when TRANSACTION_ENTER arrives through TransactionEvent. Gems, Ads and Quests all
        // play the gem animation, and Gems and Ads also open their own unlock panel. None only
        // closes the processing panel, which is what a second TRANSACTION_ENTER reaches once the
        // type has been reset.
        switch (CurrentTransactionType)
        {
            case TransactionType.None:
                Debug.Log("Transaction type was null!");
                UIManager.Instance.OnUIEvent(UIEventName.PROCESSING_EXIT);
                break;
            case TransactionType.Tank:
                Debug.Log("Raising Tank buy event");
                UIManager.Instance.OnUIEvent(UIEventName.TANK_UNLOCK_ENTER);
                break;
            case TransactionType.Gems:
                Debug.Log("Raising Gems buy event");
                UIManager.Instance.OnUIEvent(UIEventName.GEMS_UNLOCK_ENTER);
                PlayGemsAnimation();
                break;
            case TransactionType.Ads:
                Debug.Log("Raising ADS buy event");
                UIManager.Instance.OnUIEvent(UIEventName.ADS_UNLOCK_ENTER);
                PlayGemsAnimation();
                break;
            case TransactionType.Quests:
                PlayGemsAnimation();
                break;
            case TransactionType.Upgrade:
                OnUIEvent(UIEventName.TANK_UPGRADE_SUCCESS);
                break;
            case TransactionType.Skin:
                OnUIEvent(UIEventName.SKIN_UNLOCK_ENTER);
                break;
            case TransactionType.Buff:
                OnUIEvent(UIEventName.BOOSTER_ACTIVATED);
                break;
            default:
                break;
        }

        // Reset transaction type
        CurrentTransactionType = TransactionType.None;
    }

    /// <summary>
    /// Subscribed in Awake, so it receives every UI event, including the events
    /// TransactionSuccessful raises; all but TRANSACTION_ENTER are ignored.
    /// </summary>
    public void TransactionEvent(UIEventName newEvent)
    {
        if (newEvent == UIEventName.TRANSACTION_ENTER)
        {
            TransactionSuccessful();
        }
    }

    public void OnQuitConfirmationNoPressed()
    {
        OnUIEvent(UIEventName.QUIT_CONFIRMATION_EXIT);
    }

    /// <summary>
    /// Builds a mailto link with an escaped subject and body and hands it to the platform to open a
    /// mail client.
    /// </summary>
    void SendEmail()
    {
        string email = "contact@studio.example";
        string subject = MyEscapeURL("Regarding Ban");
        string body = MyEscapeURL("My Body\r\nFull of non-escaped chars");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
