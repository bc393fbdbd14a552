/*
 * Coordinates the game's startup and online services as one long-lived singleton. Awake and Start
 * configure PlayFab, OneSignal, local notifications and PlayPhone and begin login. Success
 * callbacks from the handler objects then set LoginInit, FriendsInit, MessagesInit and
 * CatalogInit, and coroutines poll these flags each frame before doing work that depends on them.
 * CheckInits waits for all of them plus a Photon connection before it sets up tanks and the scene.
 * Update runs the quest countdown, the buff timer and queued tank upgrades, and the remaining
 * public methods pass UI actions on to the handlers.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using OneSignalPush.MiniJSON;
using PlayFab;
using PlayFab.ClientModels;

public class PlayfabManager : Singleton<PlayfabManager> {

    #region Additional Objects/Classes

    /// <summary>
    /// Copied into PlayFabSettings.TitleId in Awake, so it must be set before this object awakes.
    /// </summary>
    public string PlayfabTitleID = "YOUR_PLAYFAB_TITLE_ID";

    public PlayFabLeaderboardHandler Leaderboard;
    public PlayFabPurchasesHandler Purchases;
    public GlobalAnalyticsHandler GlobalAnalytics;
    public PlayFabAccountHandler Login;
    /// <summary>
    /// Set at the end of PlayFabLoginSuccessful. Coroutines that read PlayerData wait on it.
    /// </summary>
    public bool LoginInit = false;
    public PlayFabPlayerDataHandler PlayerData; 
    /// <summary>
    /// Read here only by CheckInits, so loading waits until another component sets it to true.
    /// </summary>
    public bool DataInit = false;
    public PlayFabPlayerStatsHandler PlayerStats;
    public PlayFabTitleDataHandler TitleData;
    public PlayFabFriendsHandler Friends;
    /// <summary>
    /// Set on the first PlayFabFriendsSuccessful. Invite handling and CheckInits wait on it.
    /// </summary>
    public bool FriendsInit = false;
    public PlayFabInventoryHandler Inventory;
    /// <summary>
    /// Set by GameCatalogSuccessful. Inventory processing waits on it so that catalog lookups in
    /// Purchases can succeed.
    /// </summary>
    public bool CatalogInit = false;
    public MessagingHandler Messages;
    /// <summary>
    /// Set on the first successful chat login. Later logins skip the one-time setup but still
    /// resync friends.
    /// </summary>
    public bool MessagesInit = false;
    public CloudScriptHandler CloudScript;
    public SocialSharing Sharing;
    public UnityInAppsPurchasingHandler InAppPurchases;

	public string PhotonChatID;
	public string OneSignalAppID;
	public string ProjectNumber;
	
	/// <summary>
	/// Minutes:seconds text that Update refreshes while a buff is active.
	/// </summary>
	public string BuffTimeLeft;
	public bool ActivateBuff;
	/// <summary>
	/// Each true entry is handled by the next Update, which upgrades the tank at that index with a
	/// random stat and clears the flag.
	/// </summary>
	public bool[] TankUpgrade;
	/// <summary>
	/// Set when the quest timer runs out, so Update stops counting down and does not start another
	/// reload every frame.
	/// </summary>
	public bool RefreshingQuests;

	/// <summary>
	/// Seconds accumulated in Update. It is sent as total game time on the first quit attempt.
	/// </summary>
	public float GameTime;
	/// <summary>
	/// Seconds accumulated until CheckInits completes, then reported as the load duration.
	/// </summary>
	public float LoadingTime;
	bool HasLoaded;

    /// <summary>
    /// Lets OnApplicationQuit cancel only the first quit request.
    /// </summary>
    bool AllowQuit;
	
	/// <summary>
	/// Set when OneSignal reports ids. Tag sends and self-scheduled notifications wait on it.
	/// </summary>
	bool ReceivedOneSignalID;
	string SelfOneSignalID;

	/// <summary>
	/// Holds the flag returned by UTNotifications initialization. Scheduling waits until it is
	/// true.
	/// </summary>
	bool UTNotificationsInit;
	
	/// <summary>
	/// Records how the app was entered. Opening a local or push notification overwrites it.
	/// </summary>
	public AppEntryType PlayerEntry;

	public PlayerState CurrentPlayerState;
	/// <summary>
	/// Ensures the logo sound plays once, on the first frame after the splash screen ends.
	/// </summary>
	bool HasPlayedEntryAudio;

    #endregion

	#region Errors
    private void OnPlayFabError(PlayFabError err)
    {
        Debug.Log(err.ErrorMessage);
    }
	#endregion

	#region Initialization And Start
	void Awake()
	{
		// Awake runs before Start, so the title id is in place before Start begins login.
		PlayFabSettings.TitleId = PlayfabTitleID;
		GameTime = 0.0f;
		AllowQuit = false;
		TitleData.InitBuildTarget();
        // This only queues a coroutine that waits for the OneSignal id. Notification handlers can
        // later send a different AppEntryType value under the same key.
        AddOneSignalTag("AppEntryType", "Normal");
	}

    void Start()
    {
        CurrentPlayerState = PlayerState.ONLINE;
        // Opened push notifications are routed to HandleNotificationOpen, and notifications that
        // arrive while the app is in focus are still shown as notifications.
        OneSignal.StartInit(OneSignalAppID, ProjectNumber)
          .HandleNotificationOpened(HandleNotificationOpen)
          .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.Notification)
          .Settings(new System.Collections.Generic.Dictionary<string, bool>() { { OneSignal.kOSSettingsAutoPrompt, true }, { OneSignal.kOSSettingsInAppLaunchURL, true } })
          .EndInit();

		InitUTNotifications();

        // The id callback sets ReceivedOneSignalID, which releases queued tag and scheduling
        // coroutines.
        OneSignal.IdsAvailable(ReceivedOneSignalIDs);
        // Started before login, so it is already polling when the success callbacks set their
        // flags.
        StartCoroutine(CheckInits());
        Login.InitiateLogin();
        Singleton<FacebookHandler>.Instance.Init();
        Singleton<PlayPhoneManager>.Instance.InitializePlayPhone();
	}

	void InitUTNotifications()
	{
		UTNotifications.Manager notificationManager = UTNotifications.Manager.Instance;

        notificationManager.OnNotificationClicked += OnUTNotificationClicked;
        notificationManager.OnNotificationsReceived += OnUTNotificationsReceived;
		
		// The returned flag is kept so that ScheduleAllUTNotifications can wait for
		// initialization.
		UTNotificationsInit = notificationManager.Initialize(true, 0, false);

		Debug.Log("UTNotifications Initialize: " + UTNotificationsInit + ", enabled : " + notificationManager.NotificationsEnabled());
		// Clears the app badge at startup.
		notificationManager.SetBadge(0);
	}

    public void ScheduleAllUTNotifications(bool hasMaximumQuests, System.DateTime questTriggerTime)
    {
        StartCoroutine(WaitForUTNotifToInit(hasMaximumQuests, questTriggerTime));
    }

    /// <summary>
    /// Waits for local notifications to be ready, then replaces the whole schedule. tempTime
    /// advances cumulatively through both loops.
    /// </summary>
    IEnumerator WaitForUTNotifToInit(bool hasMaximumQuests, System.DateTime questTriggerTime)
    {
        while (!UTNotificationsInit)
            yield return null;

        // The earlier schedule is cancelled first, so each call replaces the schedule rather than
        // adding to it.
        UTNotifications.Manager.Instance.CancelAllNotifications();

        System.DateTime tempTime = questTriggerTime;
        int notifID = 0;
        
        if (hasMaximumQuests)
        {
            // Title and body come from the CloudScript notification entry whose type matches the
            // case: slots full or new quest available.
            UTNotifications.Manager.Instance.ScheduleNotification(tempTime.ToLocalTime(),CloudScript.NotificationsData.Find(item => item.Type == CustomNotificationType.QuestSlotsFull).Title,CloudScript.NotificationsData.Find(item => item.Type == CustomNotificationType.QuestSlotsFull).GetBody(), notifID += 1, null, "war_tanks");
        }
        else
        {
            UTNotifications.Manager.Instance.ScheduleNotification(tempTime.ToLocalTime(),CloudScript.NotificationsData.Find(item => item.Type == CustomNotificationType.NewQuestAvailable).Title,CloudScript.NotificationsData.Find(item => item.Type == CustomNotificationType.NewQuestAvailable).GetBody(), notifID += 1, null, "war_tanks");
        }

        // With trigger time T, id 1 fires at T, ids 2 and 3 at T+12h and T+24h, then ids 4 to 10
        // every 48 hours up to T+360h. That makes ten notifications in total.
        for (int i = 0; i < 2; i++)
        {
            tempTime= tempTime.AddHours(12);
            UTNotifications.Manager.Instance.ScheduleNotification(tempTime.ToLocalTime(), CloudScript.NotificationsData.Find(item => item.Type == CustomNotificationType.Repeatable).Title, CloudScript.NotificationsData.Find(item => item.Type == CustomNotificationType.Repeatable).GetBody(), notifID += 1, null, "war_tanks");
        }

        for (int i = 0; i < 7; i++)
        {
            tempTime = tempTime.AddHours(48);
            UTNotifications.Manager.Instance.ScheduleNotification(tempTime.ToLocalTime(), CloudScript.NotificationsData.Find(item => item.Type == CustomNotificationType.Repeatable).Title, CloudScript.NotificationsData.Find(item => item.Type == CustomNotificationType.Repeatable).GetBody(), notifID += 1, null, "war_tanks");
        }
    }

	void OnUTNotificationsReceived(System.Collections.Generic.IList<UTNotifications.ReceivedNotification> receivedNotifications) {
        Debug.Log("Recieved UT Notifications : " + receivedNotifications.Count);
    }

    void OnUTNotificationClicked(UTNotifications.ReceivedNotification notification) {
		Debug.Log("Clicked UT Notifications : " + notification.title + ", " + notification.text);
		PlayerEntry = AppEntryType.LocalNotif;
        // The PlayerEntry value is set before the tag is queued, so the new entry type applies at
        // once even if the tag waits for OneSignal.
        AddOneSignalTag("AppEntryType", "LocalNotif");
    }

    public void AddOneSignalTag(string key, string value)
    {
        StartCoroutine(AddOSTag(key, value));
    }

    IEnumerator AddOSTag(string key, string value)
    {
        // Tags requested before the OneSignal ids arrive wait here, so the Awake tag is sent once
        // registration completes.
        while (!ReceivedOneSignalID)
        {
            yield return null;
        }
        OneSignal.SendTag(key, value);
    }

    void ReceivedOneSignalIDs(string userID, string pushToken)
    {
        Debug.Log("Received one signal registration id : " + userID);
        ReceivedOneSignalID = true;

        SelfOneSignalID = userID;
        // The id is written to PlayFab only after login, inside UpdatePlayfabWithOneSignalID.
        StartCoroutine(UpdatePlayfabWithOneSignalID(userID));
    }
    public void ScheduleNotifications(System.DateTime time, string title, string body)
    {
        StartCoroutine(ScheduleNotificationsWithOneSignal(time,title,body));
    }

    /// <summary>
    /// Waits for this device's OneSignal id and posts a notification addressed only to that id,
    /// delivered at the given time.
    /// </summary>
    IEnumerator ScheduleNotificationsWithOneSignal(System.DateTime time, string title, string body)
    {
        while (!ReceivedOneSignalID)
        {
            yield return null;
        }
        var userId = SelfOneSignalID;
        System.Collections.Generic.Dictionary<string, object> notification = new System.Collections.Generic.Dictionary<string, object>();
        notification["headings"] = new System.Collections.Generic.Dictionary<string, string>() { { "en", title } };
        notification["contents"] = new System.Collections.Generic.Dictionary<string, string>() { { "en", body } };
        notification["include_player_ids"] = new System.Collections.Generic.List<string>() { userId };
        // The "U" format renders the time as universal full date and time, so a local time is
        // converted to UTC here.
        notification["send_after"] = time.ToString("U");

        OneSignal.PostNotification(notification, ScheduleNotificationSuccess, ScheduleNotificationFailed);

    }

    void ScheduleNotificationFailed(System.Collections.Generic.Dictionary<string, object> response)
    {
        Debug.Log("Notification Schedule Failed");

         foreach (System.Collections.Generic.KeyValuePair<string, object> entry in response)
        {
            Debug.Log(entry.Key + " : " + entry.Value);
        }
    }

    void ScheduleNotificationSuccess(System.Collections.Generic.Dictionary<string, object> response)
    {
        Debug.Log("Notification Schedule Succcess");

        foreach (System.Collections.Generic.KeyValuePair<string, object> entry in response)
        {
            Debug.Log(entry.Key + " : " + entry.Value);
        }
    }

    IEnumerator UpdatePlayfabWithOneSignalID(string userID)
    {
        // Player data is read only after login sets LoginInit.
        while (!LoginInit)
            yield return null;
        Debug.Log("Updating one signal registration id with playfab");

		// Writes only when the stored value differs, which avoids an update on every launch.
		if(PlayerData.CurrentPlayerData.Find(item => item.TypeOfData == PlayerDataType.OneSignalID).DataValue != userID) {
			PlayerData.UpdateSpecificUserData(PlayerDataType.OneSignalID,userID,false);
		}
    }

    void HandleNotificationOpen(OSNotificationOpenedResult result)
    {
        PlayerEntry = AppEntryType.PushNotif;
        AddOneSignalTag("AppEntryType", "PushNotification");
        OSNotificationPayload payload = result.notification.payload;
        System.Collections.Generic.Dictionary<string, object> additionalData = payload.additionalData;
        string message = payload.body;
        string actionID = result.action.actionID;

        if (additionalData != null)
        {
            // Only payloads that carry both keys are treated as game invites. They match the data
            // that SendOfflineRequest attaches.
            if (additionalData.ContainsKey("friend") && additionalData.ContainsKey("room"))
            {
                StartCoroutine(WaitForPhotonChatToConnect(additionalData["room"].ToString(), additionalData["friend"].ToString()));
            }
        }

        Debug.Log("Handled One Signal notification open");
    }

    IEnumerator WaitForPhotonChatToConnect(string roomID, string friendName)
    {

        // The invite is delivered only once chat, friends and the Photon connection are all ready.
        while (!MessagesInit || !FriendsInit || PhotonNetwork.connectionState != ConnectionState.Connected)
            yield return null;
        Singleton<CustomFriendsList>.Instance.ReceiveInvite(roomID, friendName);
    }
	#endregion

	#region Update
	public void Update()
	{
		// Waiting for the splash screen to finish keeps the logo sound from playing under it.
		if (!Application.isShowingSplashScreen && !HasPlayedEntryAudio) {
			Singleton<AudioManager>.Instance.PlayUIAudio(UISFXType.CompanyLogo);
			HasPlayedEntryAudio = true;
		}
		
        Messages.Update();
		
        GameTime += Time.deltaTime;

        // Counts down to the next quest refresh once quest data has arrived.
        if(CloudScript.ReceivedQuestData && !RefreshingQuests)
        {
            // For example, a trigger at 10:05:30 local time with the clock at 10:00:00 gives
            // 00:05:30. Once the span goes negative, the reload starts.
            System.TimeSpan nextTime = CloudScript.NextQuestTriggerTime.ToLocalTime() - System.DateTime.Now;
            if (nextTime.TotalSeconds < 0.0d)
            {
                RefreshingQuests = true;
                Singleton<RewardsManager>.Instance.NextQuestTime = "00:00:00";
                CloudScript.ReceivingNewQuests = true;
                StartCoroutine(LoadQuestData());
                // Returning skips buff handling, tank upgrades and load-time accumulation for this
                // frame.
                return;
            }
            else
            {
                Singleton<RewardsManager>.Instance.NextQuestTime = string.Format("{0:00}:{1:00}:{2:00}", nextTime.Hours, nextTime.Minutes, nextTime.Seconds);
            }
        }
        if(LoginInit && PlayerData.IsBuffActive)
        {
            // BuffTimer is compared with UtcNow, so it is expected in UTC.
            System.TimeSpan nextTime = PlayerData.BuffTimer - System.DateTime.UtcNow;

            if (nextTime.TotalSeconds > 0.0d)
            {
                // Only minutes and seconds are shown, so any hours in the span are not displayed.
                BuffTimeLeft = string.Format("{0:00}:{1:00}", nextTime.Minutes, nextTime.Seconds);
                Singleton<UIManager>.Instance.BoosterButton.ChangeBuffButtonState(false);
                Singleton<UIManager>.Instance.BoosterButton.BuffTimer.SetMessage(BuffTimeLeft);
            }
            else
            {
                Singleton<UIManager>.Instance.BoosterButton.ChangeBuffButtonState(true);
                Singleton<UIManager>.Instance.BoosterButton.BuffTimer.SetMessage("Available");
                // Clearing the flag stops these per-frame updates until another component marks
                // the buff active again.
                PlayerData.IsBuffActive = false;
            }
        }
        for (int i = 0; i < TankUpgrade.Length; i++)
        {
            if (TankUpgrade[i])
            {
                // Random.Range with ints excludes the upper bound, so stat values 1 to 4 are
                // chosen and 0 never is.
                CloudScript.UpgradeTank(i, (TankStatType)Random.Range(1,5));
                TankUpgrade[i] = false;
            }
        }
        if(!HasLoaded)
        {
            LoadingTime += Time.deltaTime;
        }
	}
	#endregion

	#region Termination
    void OnApplicationQuit()
    {
        Messages.DisconnectPhotonChat(false);
        // Chat is disconnected on every quit attempt. Only the first attempt is cancelled so the
        // performance and game-time analytics can be sent, and the next quit then goes through.
        if(!AllowQuit) {
            Application.CancelQuit();
            AllowQuit = true;
            System.Collections.Generic.Dictionary<string,object> eventInfo = new System.Collections.Generic.Dictionary<string,object>();
            if(Singleton<GameManager>.Instance.HasGameStarted) {
                Singleton<GameManager>.Instance.SendGamePerformanceEvent(true);
            }
            eventInfo.Add(GameplayEvent.TotalGameTime.ToString(),GameTime);
            RaiseAnalyticsEvent(AnalyticsEvent.Gameplay,eventInfo);
        }
    }
	#endregion

	#region Photon Chat
	public void SetOnlineStatus(int status) {
        // Ignored until chat login has succeeded, because PhotonChatClient is used directly.
        if (!MessagesInit) {
            return;
        }
        Messages.PhotonChatClient.SetOnlineStatus(status);
        if (status == ChatUserStatus.Online) {
            CurrentPlayerState = PlayerState.ONLINE;
            Singleton<CustomFriendsList>.Instance.PlayerNameLabel.text = Singleton<GameManager>.Instance.SelfInfo.Name + " : Online";
        }
        else if (status == ChatUserStatus.Offline) {
            CurrentPlayerState = PlayerState.OFFLINE;
            Singleton<CustomFriendsList>.Instance.PlayerNameLabel.text = Singleton<GameManager>.Instance.SelfInfo.Name + " : Offline";
        }
        else {
            CurrentPlayerState = PlayerState.BUSY;
            Singleton<CustomFriendsList>.Instance.PlayerNameLabel.text = Singleton<GameManager>.Instance.SelfInfo.Name + " : Busy";
        }
    }
    #endregion

    #region Login And Profile
    public void CheckName()
    {
        // An empty name puts the focus back on the input field instead of sending a request.
        if(Singleton<UIManager>.Instance.NewFriendTextField.text == string.Empty)
        {
            Singleton<UIManager>.Instance.NewFriendTextField.ActivateInputField(); 
        }
        else
        {
            AddFriendToPlayfab();
        }
    }
	#endregion

	#region Friends
	public void AddFriendToPlayfab() {
		Friends.AddFriendToPlayfabList();
    }
    public void AddPostGameFriendToPlayFab() {
		Friends.AddPostGameFriendToPlayfabList();
        
        // After queuing the friend request, this sends post-game message code 4 and turns off the
        // post-game friend button.
        Singleton<GameManager>.Instance.SendPostGameMessage(4);
        
        Singleton<UIManager>.Instance.PostGameFriendButton.SwitchState(false);
    }
    /// <summary>
    /// Started by both the chat and friends success callbacks, so it can run more than once. Each
    /// run waits for chat, adds every friend to the UI list and registers the friend keys with the
    /// chat client.
    /// </summary>
    IEnumerator AddPlayfabFriendsToPhoton()
    {
        while(!MessagesInit)
        {
            yield return null;
        }
        // Stops the friends button notification once the player has at least one friend.
        if(Friends.FriendsInfo.Count > 0) 
        {
            Singleton<UIManager>.Instance.FriendsButtonNotification.StopToggling();
        }

		foreach(System.Collections.Generic.KeyValuePair<string,string> item in Friends.FriendsInfo) 
        {
			Singleton<CustomFriendsList>.Instance.AddFriendToList(item.Key,item.Value);
        }

        Messages.PhotonChatClient.AddFriends(Friends.FriendsInfo.Keys.ToArray());
        Singleton<CustomFriendsList>.Instance.PhotonChatStateChanged(true);
    }
	#endregion

	#region Success Checks
	public void SendTextNameToPlayfab() {
        Login.SendTextNameToPlayfab();
    }
    public void PlayFabNameChangedSuccessful()
    {
        Messages.LoginToPhotonChat();
    }
    public void PlayFabLoginSuccessful()
    {
        // The login, chat and friends callbacks add 0.4, 0.3 and 0.2 to the loading bar target,
        // 0.9 in total.
        Singleton<UIManager>.Instance.LoadingBarText.text = "Connecting...";
		Singleton<UIManager>.Instance.loadingBarFill.targetvalue +=0.4f; 
		Friends.GetPlayfabFriendsList();
        Inventory.GetGameCatalog();
        CloudScript.Init();
        Messages.LoginToPhotonChat();
        Singleton<GameManager>.Instance.ConnectToPhoton();
        // LoginInit is set only after the follow-up requests are issued, which releases the
        // coroutines that wait on login.
        LoginInit = true;
    }
    public void GameCatalogSuccessful()
    {
        CatalogInit = true;
    }

    public void LoginToPhotonChatSuccessful()
    {
        // The friends sync and bot list run on every chat login. The status and loading bar steps
        // below run only on the first one.
        StartCoroutine(AddPlayfabFriendsToPhoton());
        Singleton<BotManager>.Instance.GenerateListOfAwakeBots();
        if(MessagesInit)
        {
            return;
        }
        MessagesInit = true;
        SetOnlineStatus(ChatUserStatus.Online);
        Singleton<UIManager>.Instance.loadingBarFill.targetvalue +=0.3f; 
        Singleton<UIManager>.Instance.LoadingBarText.text = "Connecting...";
    }
    public void PlayFabFriendsSuccessful()
    {
        // The sync starts on every call, but the flag and loading progress are applied only once.
        StartCoroutine(AddPlayfabFriendsToPhoton());
        if(FriendsInit)
        {
            return;
        }
        FriendsInit = true;
        Singleton<UIManager>.Instance.loadingBarFill.targetvalue +=0.2f; 
    }
	#endregion

    #region Inventory
    public void PurchaseItem()
    {
        // None and Owned do nothing. The other states buy the highlighted tank or the highlighted
        // skin.
        switch(Singleton<TankManager>.Instance.CurrentSmartButtonState)
        {
            case SmartButtonState.None:
                break;
            case SmartButtonState.Owned:
                break;
            case SmartButtonState.BuyTank:
                {
                    Purchases.PurchaseTank(Singleton<TankManager>.Instance.CurrentHighLightedTank);
                    break;
                }
            case SmartButtonState.BuySkin:
                {
                    // Finds the catalog skin that matches both the highlighted tank and the
                    // highlighted skin. A missing match is logged and no purchase is made.
                    int index = Purchases.Skins.FindIndex(item => item.TankIndex == Singleton<TankManager>.Instance.CurrentHighLightedTank && item.SkinIndex == Singleton<TankManager>.Instance.CurrentHighlightedSkin);
                    if(index < 0)
                    {
                        Debug.Log("No such skin found in catalog");
                        break;
                    }
                    Purchases.PurchaseSkin(index);
                    break;
                }
        }
    }

    public void PurchaseAttachment()
    {
        Purchases.PurchaseAttachment();
    }
    public bool CanPurchaseAttachment()
    {
        // Affordability is checked only against the price of the first attachment consumable.
        return Singleton<GameManager>.Instance.SelfInfo.Currency >= Purchases.AttachmentConsumables[0].Price;
    }
    public void PurchaseUpgrade(int tankIndex, TankStatType statType)
    {
        CloudScript.UpgradeTank(tankIndex, statType);
    }

    IEnumerator CheckInits()
    {
        // Loading completes only when login, friends, player data, catalog and both Photon
        // connection checks all hold at once.
        while (!LoginInit || !FriendsInit || !DataInit || !CatalogInit || PhotonNetwork.connectionState != ConnectionState.Connected || !Singleton<GameManager>.Instance.IsPhotonConnected)
        {
            yield return null;
        }
        Singleton<TankManager>.Instance.Intialize();
        Singleton<GameManager>.Instance.ResetGameScene();
        Singleton<FTUEManager>.Instance.InitializeFTUE();
        System.Collections.Generic.Dictionary<string,object> eventInfo = new System.Collections.Generic.Dictionary<string,object>();
        eventInfo.Add(UIEvent.LoadSuccessful.ToString(),LoadingTime);
        RaiseAnalyticsEvent(AnalyticsEvent.UI,eventInfo);
        // Stops the LoadingTime accumulation in Update.
        HasLoaded = true;
    }
	#endregion

	#region Analytics
    public void RaiseAnalyticsEvent(AnalyticsEvent eventType, System.Collections.Generic.Dictionary<string,object> eventInfo) {
        // The enum name is used as the event name.
        GlobalAnalytics.RaiseAnalyticsEvent(eventType.ToString(),eventInfo);
    }
    #endregion

    #region Quests
    public void ClaimQuest(int index, bool isOneTimeQuest)
    {
        if (isOneTimeQuest)
        {
            CloudScript.ClaimSpecificAchievement(index);
        }
        else {
            CloudScript.ClaimSpecificQuest(index);
        }
    }

    IEnumerator LoadQuestData()
    {
        // Polls until the CloudScript handler reference is assigned before requesting quest data.
        while(CloudScript == null)
        {
            yield return null;
        }
        CloudScript.GetQuestData();
    }
    #endregion

    #region PlayerData
    public void GetBuffData()
    {
        StartCoroutine(LoadBuffData());
    }
    IEnumerator LoadBuffData()
    {
        // Buff and daily-login checks need player data, so they wait for login.
        while (!LoginInit)
        {
            yield return null;
        }
        PlayerData.CanObtainBuff();
        PlayerData.CheckLogin();
    }
    #endregion

    #region Data Processing
    public void ProcessInventoryResult(System.Collections.Generic.List<ItemInstance> result)
    {
        StartCoroutine(ProcessingInventoryResult(result));
    }

    IEnumerator ProcessingInventoryResult(System.Collections.Generic.List<ItemInstance> items)
    {
        // The catalog must be loaded first, because tank and skin ids are looked up in Purchases.
        while(!CatalogInit)
        {
            yield return null;
        }
        // Ownership is reset and then rebuilt from the inventory, so items missing from the result
        // end up unowned.
        Singleton<TankManager>.Instance.ResetTanks();
        foreach(ItemInstance item in items)
        {
            if(item.ItemClass == "Tank")
            {
                int tankIndex = Purchases.Tanks.Find(tank => item.ItemId == tank.ID).TankIndex;
                // Indexes beyond the tank list are logged and skipped.
                if(tankIndex >= Singleton<TankManager>.Instance.Tanks.Count)
                {
                    Debug.Log("Tank index incorrect for item : " + item.DisplayName);
                    continue;
                }
                Singleton<TankManager>.Instance.Tanks[tankIndex].IsOwned = true;
            }
            else if(item.ItemClass == "Skin")
            {
                SkinItemInfo skinInfo = Purchases.Skins.Find(skin => item.ItemId == skin.ID);
                // The skin's tank index and skin index are both range-checked before ownership is
                // set.
                if(skinInfo.TankIndex >= Singleton<TankManager>.Instance.Tanks.Count || skinInfo.SkinIndex >= Singleton<TankManager>.Instance.Tanks[skinInfo.TankIndex].UnlockableSkins.Count)
                {
                    Debug.Log("Custom data incorrect for skin : " + item.DisplayName);
                    continue;
                }
                Singleton<TankManager>.Instance.Tanks[skinInfo.TankIndex].UnlockableSkins[skinInfo.SkinIndex].IsOwned = true;
            }
            else if(item.ItemClass == "Currency")
            {
                Debug.Log("Consuming currency pack with item id :" + item.ItemId);
                // Currency packs in the inventory are consumed rather than kept.
                Purchases.ConsumeItem(item.ItemInstanceId);
            }
        }
        // Refreshes the tank selection and states after ownership changes.
        Singleton<TankManager>.Instance.OnTankClicked(null);
        Singleton<TankManager>.Instance.UpdateTankStates();
    }

    #endregion

    #region PushNotifications
    public void GetFriendOneSignalID(string playfabID)
    {
        Debug.Log("Requesting friend's playfab ID");
        GetUserDataRequest request = new GetUserDataRequest();
        request.Keys = new System.Collections.Generic.List<string>();
		// Uses this player's OneSignal data key to read the same key from the friend's user data.
		request.Keys.Add(PlayerData.CurrentPlayerData.Find(item => item.TypeOfData == PlayerDataType.OneSignalID).DataID);
        request.PlayFabId = playfabID;
		PlayFabClientAPI.GetUserData(request, OnFriendOneSignalIDReceived, OnPlayFabError);
    }

    void OnFriendOneSignalIDReceived(GetUserDataResult result)
    {
        string oneSignalID = string.Empty;
		string oneSignalDataID = PlayerData.CurrentPlayerData.Find(item => item.TypeOfData == PlayerDataType.OneSignalID).DataID;
        // Sends an invite only when the friend has a non-empty OneSignal id. Otherwise a decline
        // is shown after a delay.
        if (result.Data != null && result.Data.ContainsKey(oneSignalDataID) && result.Data[oneSignalDataID] != null && result.Data[oneSignalDataID].Value != string.Empty)
        {
			oneSignalID = result.Data[PlayerData.CurrentPlayerData.Find(item => item.TypeOfData == PlayerDataType.OneSignalID).DataID].Value;
            SendOfflineRequest(oneSignalID, Singleton<GameManager>.Instance.CustomGameRoomID);
            Debug.Log("Opponent one signal user id is " + oneSignalID);
        }
        else
        {
            StartCoroutine(RejectOfflineBotInvite());
            Debug.Log("No one signal id found");
        }
    }
    IEnumerator RejectOfflineBotInvite()
    {
        // Random.Range with ints gives a wait of 4 to 9 whole seconds.
        yield return new WaitForSeconds(Random.Range(4,10));
        Singleton<UIManager>.Instance.OnInviteDeclined();
    }
    void SendOfflineRequest(string oneSignalID, string roomID)
    {
        System.Collections.Generic.Dictionary<string, object> notification = new System.Collections.Generic.Dictionary<string, object>();
        notification["headings"] = new System.Collections.Generic.Dictionary<string, string>() { { "en", "War Tanks Game Invitation" } }; // Notification Title
        notification["contents"] = new System.Collections.Generic.Dictionary<string, string>() { { "en", Singleton<GameManager>.Instance.SelfInfo.Name + " has challenged you for a game." } }; // Notification Content
        notification["include_player_ids"] = new System.Collections.Generic.List<string>() { oneSignalID };
        // The room and friend keys are the ones HandleNotificationOpen reads back to deliver the
        // invite.
        notification["data"] = new System.Collections.Generic.Dictionary<string, string>() { { "room" , roomID } , { "friend" , Singleton<GameManager>.Instance.SelfInfo.Name } };
        OneSignal.PostNotification(notification, OnOneSignalSuccess, OnOneSignalFailure);
    }
    void OnOneSignalFailure(System.Collections.Generic.Dictionary<string, object> response)
    {
        Debug.Log("Notification failed to post");
    }
    void OnOneSignalSuccess(System.Collections.Generic.Dictionary<string, object> response)
    {
        Debug.Log("Notification sent successfully!");
    }
    #endregion

    #region Social Page

    public void OpenForumsPage()
    {
        // The link comes from title data loaded through TitleData.
        Application.OpenURL(TitleData.ForumLink);
    }
    
    #endregion
}
public enum LoadingType
{
    Functionality,
    Mesh
}
public enum PlayerState
{
    /// <summary>
    /// Of these states, SetOnlineStatus sets only ONLINE, OFFLINE and BUSY, and Start sets ONLINE.
    /// </summary>
    ONLINE,OFFLINE,ENGAGED,BUSY,MATCHMAKING,INGAME
}
