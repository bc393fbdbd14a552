/*
 * Signs the player in to PlayFab and keeps their display name in step with the account. The saved
 * GameCenterLoginType picks the route. With none saved, the player logs in with a custom ID kept
 * in the keychain. Otherwise the local user is authenticated through Google Play Games, and that
 * social ID is then used to log in or is linked to the account. Successful logins through the
 * custom ID or the login calls end in OnPlayfabLoginResult, which copies the combined payload into
 * GameManager and PlayfabManager before signalling success. The name-panel methods check, submit
 * and apply display name changes.
 */
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;
using Crosstales.BadWord;

/// <summary>
/// Apart from CurrentGCLoginType, all state is read and written through the UIManager, GameManager
/// and PlayfabManager singletons, so those must exist before any method here runs.
/// </summary>
[System.Serializable]
public class PlayFabAccountHandler
{
    /// <summary>
    /// Decides what happens after social authentication: Link links the social ID to the signed-in
    /// account, and any other value logs in with it. It is loaded from and saved to PlayerPrefs
    /// under "GameCenterLoginType" as its int value.
    /// </summary>
    public GameCenterLoginType CurrentGCLoginType;

    #region Initial Login

    public void InitiateLogin()
    {
        Singleton<UIManager>.Instance.OnUIEvent(UIEventName.SPLASH_LOGO_EXIT);
        SocialLoginFlow();
    }
    #endregion

    #region Social Login Flows
    private void SocialLoginFlow()
    {
        // A missing key reads as 0, which is GameCenterLoginType.None, so a first launch takes the
        // custom-ID route. A saved Login or Link goes straight to social authentication.
        CurrentGCLoginType = (GameCenterLoginType)PlayerPrefs.GetInt("GameCenterLoginType", 0);
        switch (CurrentGCLoginType)
        {
            case GameCenterLoginType.None:
                CustomLogin();
                break;
            default:
                AuthenticateThroughSocial();
                break;
        }
    }

    public void AuthenticateThroughSocial()
    {
        #region Android Implementation
        // Registers Play Games as the active Social platform, so Social.localUser here and in the
        // request builders is the Google Play user.
        GooglePlayGames.PlayGamesPlatform.Activate();
        // An already authenticated user skips the prompt; calling OnSocialAuthenticate(true)
        // directly makes both branches end in the same handler.
        if (Social.localUser.authenticated)
        {
            Debug.Log("Local user authenticated. Directly proceeding to login/link");
            OnSocialAuthenticate(true);
        }
        else
        {
            Debug.Log("Local user not authenticated. Auth first");
            Social.localUser.Authenticate(OnSocialAuthenticate);
        }
        #endregion
    }

    private void OnSocialAuthenticate(bool isSuccess)
    {
        #region Android Implementation
        if (isSuccess)
        {
            Debug.Log("Social Authentication success with current login type : " + CurrentGCLoginType.ToString());
            // The default arm covers None and Login, so a user arriving from the custom-ID route
            // also logs in with the social ID, with CreateAccount set. Only Link links the ID to
            // the current account, without forcing.
            switch (CurrentGCLoginType)
            {
                default:
                    PlayFabLoginThroughAndroid();
                    break;
                case GameCenterLoginType.Link:
                    PlayFabLinkToAndroid(false);
                    break;
            }
        }
        else
        {
            Debug.Log("Social Authentication failed");
            // Falls back to the custom ID with skipSocial true, so CustomLogin cannot hand back to
            // social authentication, and with createAccount true, so a new PlayFab account is made
            // if none matches.
            CustomLogin(true, true);
        }
        #endregion
    }
    #endregion

    #region Custom Login

    /// <summary>
    /// When the keychain holds no device ID, this either hands off to social authentication
    /// (skipSocial false) or stores SystemInfo.deviceUniqueIdentifier and logs in with it. On the
    /// first call createAccount is false, so an unknown ID comes back as AccountNotFound instead of
    /// creating an account.
    /// </summary>
    private void CustomLogin(bool skipSocial = false, bool createAccount = false)
    {
        string deviceID = null;
        string uniqueIdentifier = null;

        KeyChainBinding.GetKeyChainData(out deviceID, out uniqueIdentifier);

        // Only deviceID is tested; when it is set, the uniqueIdentifier returned beside it is the
        // ID sent to PlayFab.
        if (string.IsNullOrEmpty(deviceID))
        {
            uniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
            Debug.Log("New identifier created : " + uniqueIdentifier);
            if (!skipSocial)
            {
                AuthenticateThroughSocial();
                return;
            }
            // Reached only with skipSocial true, which in this class comes only from the
            // social-failure branch of OnSocialAuthenticate.
            KeyChainBinding.SetKeyChainData("uniqueIdentifier", uniqueIdentifier);
        }
        else
        {
            Debug.Log("Old identifier found : " + uniqueIdentifier);
        }

        // Requests the combined player info so that one response carries everything
        // OnPlayfabLoginResult unpacks. The three login requests here ask for the same six parts.
        var request = new LoginWithCustomIDRequest
        {
            TitleId = Singleton<PlayfabManager>.Instance.PlayfabTitleID,
            CreateAccount = createAccount,
            CustomId = uniqueIdentifier,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetPlayerStatistics = true,
                GetTitleData = true,
                GetUserAccountInfo = true,
                GetUserData = true,
                GetUserInventory = true,
                GetUserVirtualCurrency = true
            }
        };

        PlayFabClientAPI.LoginWithCustomID(request, OnPlayfabLoginResult, OnLoginError);
    }

    private void OnLoginError(PlayFabError error)
    {
        Debug.Log("Failed to login! Message : " + error.ErrorMessage + " Error Code : " + error.Error);
        // A banned account gets the ban screen. AccountNotFound (an unregistered custom ID, since
        // createAccount was false) retries through social authentication, and if that fails the
        // custom login comes back with account creation on. Any other error quits the application.
        switch (error.Error)
        {
            case PlayFabErrorCode.AccountBanned:
                Singleton<UIManager>.Instance.OnUIEvent(UIEventName.BAN_ENTER);
                break;
            case PlayFabErrorCode.AccountNotFound:
                AuthenticateThroughSocial();
                break;
            default:
                Application.Quit();
                break;
        }
    }

    /// <summary>
    /// Shared success path for the logins. UserVirtualCurrency must hold a "TC" entry, because the
    /// dictionary indexer throws on a missing key. PlayFabLoginSuccessful runs last, after
    /// inventory, title data, player data and statistics are loaded.
    /// </summary>
    private void OnPlayfabLoginResult(LoginResult result)
    {
        Singleton<GameManager>.Instance.SelfInfo.PlayFabID = result.PlayFabId;
        Analytics.SetUserId(result.PlayFabId);
        ProcessNameReceive(result.InfoResultPayload.AccountInfo.TitleInfo.DisplayName);
        Singleton<PlayfabManager>.Instance.ProcessInventoryResult(result.InfoResultPayload.UserInventory);
        Singleton<GameManager>.Instance.SelfInfo.Currency = result.InfoResultPayload.UserVirtualCurrency["TC"];
        Singleton<PlayfabManager>.Instance.Inventory.UpdateCurrency();
        Singleton<GameManager>.Instance.SelfInfo.Name = result.InfoResultPayload.AccountInfo.TitleInfo.DisplayName;
        Singleton<PlayfabManager>.Instance.TitleData.ProcessTitleData(result.InfoResultPayload.TitleData);
        Singleton<PlayfabManager>.Instance.PlayerData.ProcessPlayerData(result.InfoResultPayload.UserData);
        Singleton<PlayfabManager>.Instance.PlayerStats.ProcessPlayerStats(result.InfoResultPayload.PlayerStatistics);
        Singleton<PlayfabManager>.Instance.PlayFabLoginSuccessful();
    }
    #endregion

    #region Android Login / Link

    /// <summary>
    /// Sends the Play Games user ID as the Android device ID, with CreateAccount true so a first
    /// social login makes the account; the user must already be authenticated for that ID to be
    /// set.
    /// </summary>
    public void PlayFabLoginThroughAndroid()
    {
        LoginWithAndroidDeviceIDRequest req = new LoginWithAndroidDeviceIDRequest()
        {
            TitleId = Singleton<PlayfabManager>.Instance.PlayfabTitleID,
            CreateAccount = true,
            AndroidDeviceId = Social.localUser.id,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetPlayerStatistics = true,
                GetTitleData = true,
                GetUserAccountInfo = true,
                GetUserData = true,
                GetUserInventory = true,
                GetUserVirtualCurrency = true
            }
        };

        PlayFabClientAPI.LoginWithAndroidDeviceID(req, OnPlayfabGameCenterLoginResult, OnPlayfabGameCenterLoginError);
    }

    private void OnPlayfabAndroidLoginResult(LoginResult result)
    {
        Debug.Log("Playfab Login Through android Success");
        CurrentGCLoginType = GameCenterLoginType.Login;
        PlayerPrefs.SetInt("GameCenterLoginType", (int)CurrentGCLoginType);
        Singleton<UIManager>.Instance.SocialLoginButtonObject.GameCenterButton.interactable = false;
        Singleton<UIManager>.Instance.SocialLoginButtonObject.GameCenterButtonText.text = "Logged in as " + Social.localUser.userName;
        OnPlayfabLoginResult(result);
    }

    private void OnPlayfabAndroidLoginError(PlayFabError error)
    {
        Debug.Log("Failed playfab login through android");
        Singleton<UIManager>.Instance.OnUIEvent(UIEventName.NOTIFICATION_GAME_DISCONNECTED_ENTER);
    }

    /// <summary>
    /// Links the Play Games ID to the account already signed in. With ForceLink false, PlayFab
    /// refuses an ID bound to another account and the call ends in AndroidLinkFailed; the social
    /// flow always passes false.
    /// </summary>
    public void PlayFabLinkToAndroid(bool isForced)
    {
        PlayFabClientAPI.LinkAndroidDeviceID(new LinkAndroidDeviceIDRequest
        {
            AndroidDeviceId = Social.localUser.id,
            ForceLink = isForced
        }, AndroidLinkSuccess, AndroidLinkFailed);
    }

    /// <summary>
    /// After linking, logs in again with the same ID so the full payload is loaded and the login
    /// type is saved as Login.
    /// </summary>
    private void AndroidLinkSuccess(LinkAndroidDeviceIDResult result)
    {
        Singleton<UIManager>.Instance.SocialLoginButtonObject.GameCenterButton.interactable = false;
        Singleton<UIManager>.Instance.SocialLoginButtonObject.GameCenterButtonText.text = "Logged in as " + Social.localUser.userName;
        PlayFabLoginThroughAndroid();
    }

    private void AndroidLinkFailed(PlayFabError error)
    {
        Debug.Log("Android link failed : " + error.Error);
        // Every link error, not only a conflict, opens the found-account panel.
        Singleton<UIManager>.Instance.OnUIEvent(UIEventName.GAME_CENTER_FOUND_ACCOUNT_ENTER);
    }


    #endregion

    #region Game Center Login / Link

    public void PlayFabLoginThroughGameCenter()
    {
        LoginWithGameCenterRequest req = new LoginWithGameCenterRequest()
        {
            TitleId = Singleton<PlayfabManager>.Instance.PlayfabTitleID,
            CreateAccount = true,
            PlayerId = Social.localUser.id,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetPlayerStatistics = true,
                GetTitleData = true,
                GetUserAccountInfo = true,
                GetUserData = true,
                GetUserInventory = true,
                GetUserVirtualCurrency = true
            }
        };

        PlayFabClientAPI.LoginWithGameCenter(req, OnPlayfabGameCenterLoginResult, OnPlayfabGameCenterLoginError);
    }

    private void OnPlayfabGameCenterLoginResult(LoginResult result)
    {
        Debug.Log("Playfab Login Through GameCenter Success");
        CurrentGCLoginType = GameCenterLoginType.Login;
        // Saving Login makes later launches authenticate socially first instead of using the
        // custom ID.
        PlayerPrefs.SetInt("GameCenterLoginType", (int)CurrentGCLoginType);
        Singleton<UIManager>.Instance.SocialLoginButtonObject.GameCenterButton.interactable = false;
        Singleton<UIManager>.Instance.SocialLoginButtonObject.GameCenterButtonText.text = "Logged in as " + Social.localUser.userName;
        OnPlayfabLoginResult(result);
    }

    private void OnPlayfabGameCenterLoginError(PlayFabError error)
    {
        Debug.Log("Failed playfab login through GameCenter");
        // A failed social login shows the disconnected notice and does not fall back to the custom
        // ID.
        Singleton<UIManager>.Instance.OnUIEvent(UIEventName.NOTIFICATION_GAME_DISCONNECTED_ENTER);
    }

    public void PlayFabLinkToGameCenter(bool isForced)
    {
        PlayFabClientAPI.LinkGameCenterAccount(new LinkGameCenterAccountRequest
        {
            GameCenterId = Social.localUser.id,
            ForceLink = isForced
        }, GameCenterLinkSuccess, GameCenterLinkFailed);
    }

    private void GameCenterLinkSuccess(LinkGameCenterAccountResult result)
    {
        Singleton<UIManager>.Instance.SocialLoginButtonObject.GameCenterButton.interactable = false;
        Singleton<UIManager>.Instance.SocialLoginButtonObject.GameCenterButtonText.text = "Logged in as " + Social.localUser.userName;
        PlayFabLoginThroughGameCenter();
    }

    private void GameCenterLinkFailed(PlayFabError error)
    {
        Debug.Log("Gamecenter link failed : " + error.Error);
        Singleton<UIManager>.Instance.OnUIEvent(UIEventName.GAME_CENTER_FOUND_ACCOUNT_ENTER);
    }
    #endregion

    #region Change Playfab NickName
    /// <summary>
    /// Turns the submit button back on after SendTextNameToPlayfab turned it off, and reopens the
    /// panel; called after every rejected name.
    /// </summary>
    private void ChangePlayfabName()
    {
        Singleton<UIManager>.Instance.EnterNamePanelSubmitButton.interactable = true;
        Singleton<UIManager>.Instance.OnUIEvent(UIEventName.ENTERNAMEPANEL_ENTER);
    }

    public void SendTextNameToPlayfab()
    {
        // Disabled first so a second tap cannot send another request while one is pending.
        Singleton<UIManager>.Instance.EnterNamePanelSubmitButton.interactable = false;

        // The filter and the request both use the lowercased text, so "Ace" is stored as "ace",
        // and a name the filter flags never reaches PlayFab.
        if (BadWordManager.Contains(Singleton<UIManager>.Instance.NameTextField.text.ToLower()))
        {
            Singleton<UIManager>.Instance.OnUIEvent(UIEventName.ENTERNAMEPANEL_ERROR_INVALIDNAME);
            ChangePlayfabName();
            return;
        }

        Singleton<UIManager>.Instance.OnUIEvent(UIEventName.ENTERNAMEPANEL_EXIT);

        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest
        {
            DisplayName = Singleton<UIManager>.Instance.NameTextField.text.ToLower(),
        }, PlayfabDisplayNameUpdated, OnPlayFabNameChangeError);
    }

    public void ProcessNameChange(string newName)
    {
        Debug.Log("Playfab name changed");
        ProcessNameReceive(newName);
        Singleton<PlayfabManager>.Instance.PlayFabNameChangedSuccessful();

        // Only during the EnterName onboarding step: the state moves on to TankPurchase, the
        // player gets 1000 virtual currency and the FTUE event is logged. Because the state has
        // moved on, a later rename gives no reward.
        if (Singleton<FTUEManager>.Instance.CurrentFTUEState == FTUEState.EnterName)
        {
            Singleton<FTUEManager>.Instance.ChangeFTUEState(FTUEState.TankPurchase);
            Singleton<PlayfabManager>.Instance.Purchases.AddVirtualCurrency(1000);
            Singleton<UIManager>.Instance.PlayGemsAnimation();

            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add(FTUEEvent.NameEntrySuccessful.ToString(), true);
            Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.FTUE, data);
        }
    }

    private void PlayfabDisplayNameUpdated(UpdateUserTitleDisplayNameResult result)
    {
        ProcessNameChange(result.DisplayName);
    }

    private void OnPlayFabNameChangeError(PlayFabError error)
    {
        Debug.Log("Playfab name change error. Error message : " + error.ErrorMessage);
        // NameNotAvailable gets its own message and every other error shows the invalid-name
        // message; both then reopen the panel.
        if (error.Error == PlayFabErrorCode.NameNotAvailable)
        {
            Singleton<UIManager>.Instance.OnUIEvent(UIEventName.ENTERNAMEPANEL_ERROR_NAMEUNAVAILABLE);
        }
        else
        {
            Singleton<UIManager>.Instance.OnUIEvent(UIEventName.ENTERNAMEPANEL_ERROR_INVALIDNAME);
        }
        ChangePlayfabName();
    }
    #endregion

    #region Get Account Details
    public void GetPlayfabAccountDetails()
    {
        var request = new GetAccountInfoRequest();
        PlayFabClientAPI.GetAccountInfo(request, OnAccountInfoReceived, OnAccountInfoFailed);
    }

    public void ProcessNameReceive(string playerName)
    {
        // Sets only the in-memory name in GameManager.SelfInfo; nothing is sent to PlayFab.
        Singleton<GameManager>.Instance.SelfInfo.Name = playerName;
    }

    private void OnAccountInfoReceived(GetAccountInfoResult result)
    {
        ProcessNameReceive(result.AccountInfo.TitleInfo.DisplayName);
    }

    private void OnAccountInfoFailed(PlayFabError error)
    {
        Debug.Log("Account Info failed! Error message : " + error.ErrorMessage + ", trying again...");
        // Retries at once, with no delay or attempt limit, so it keeps calling until a request
        // succeeds.
        GetPlayfabAccountDetails();
    }
    #endregion

    /// <summary>
    /// Persisted as its int value, so None must stay 0 (the PlayerPrefs default) and the members
    /// must keep their order.
    /// </summary>
    public enum GameCenterLoginType { None, Login, Link };
}
