using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a manager class that handles game states and network operations about the game
/// </summary>
public class GameManager : Singleton<GameManager> {

    /// <summary>
    /// Current state of the game
    /// </summary>
    public GameState CurrentGameState;

    /// <summary>
    /// A list of all possible safe messages in the Post-Game endgame screen
    /// </summary>
    public List<PostGameMessage> PostGameMessages;

    /// <summary>
    /// Whether this script has setup all needed variables for gameplay
    /// </summary>
    private bool GameHasInitialized = false;
    
    #region Main Information
    /// <summary>
    /// Information about your player
    /// </summary>
    public PlayerGameInfo SelfInfo;

    /// <summary>
    /// Information about your enemy
    /// </summary>
    public PlayerGameInfo EnemyInfo;

    /// <summary>
    /// Sprite image for when there's no attachment chosen
    /// </summary>
    public Sprite NoneAttachmentSprite;
    /// <summary>
    /// Sprite image for the Health modifier attachment
    /// </summary>
    public Sprite HealthAttachmentSprite;
    /// <summary>
    /// Sprite image for the Damage modifier attachment
    /// </summary>
    public Sprite DamageAttachmentSprite;
    /// <summary>
    /// Sprite image for the Speed modifier attachment
    /// </summary>
    public Sprite SpeedAttachmentSprite;
    #endregion

    #region Power Ups
    /// <summary>
    /// The chance for the Power Shot PowerUpType to appear from a maximum of 100
    /// </summary>
    public float PowerShotChance;

    /// <summary>
    /// The chance for the Laser PowerUpType to appear from a maximum of 100
    /// </summary>
    public float LaserChance;

    /// <summary>
    /// The chance for the Shield PowerUpType to appear from a maximum of 100
    /// </summary>
    public float ShieldChance;

    /// <summary>
    /// The chance for the Triple Shot PowerUpType to appear from a maximum of 100
    /// </summary>
    public float TripleShotChance;
    #endregion

    #region Hit Feedback VFX
    /// <summary>
    /// The Unit prefab
    /// </summary>
    public Transform UnitPrefab;

    /// <summary>
    /// The prefab that is instantiated by a hit dealt
    /// </summary>
    public Transform DamageDealthVFX;

    /// <summary>
    /// The prefab that is instantiated by a laser hit dealt
    /// </summary>
    public Transform LaserDamageVFX;

    /// <summary>
    /// The prefab that is instantiated by an Unit that is Despawned
    /// </summary>
    public Transform DeathVFX;

    /// <summary>
    /// The prefab that is instantiated by a projectile that is blocked by a shield
    /// </summary>
    public Transform BlockedVFX;
    #endregion

    #region Feedback Game Objects
    /// <summary>
    /// The instance of the FollowTranssform script related to the PowerUpName text for particles
    /// </summary>
    public FollowTransformWidget PowerUpText;

    /// <summary>
    /// The instance of the FingerBob script related to the finger guide particles
    /// </summary>
    public FingerBob FingerImage;

    /// <summary>
    /// The instance of the ProjectileFeedback script related to the enemy's projectiles particles
    /// </summary>
    public ProjectileFeedback OpponentProjectileFeedback;

    /// <summary>
    /// The instance of the ProjectileFeedback script related to the player's projectiles particles
    /// </summary>
    public ProjectileFeedback SelfProjectileFeedback;

    /// <summary>
    /// The instance of the GroundTapFeedback script related to the enemy's finger tap on their side particles
    /// </summary>
    public GroundTapFeedback OpponentGroundFeedback;

    /// <summary>
    /// The instance of the GroundTapFeedback script related to the player's finger tap on their side particles
    /// </summary>
    public GroundTapFeedback SelfGroundFeedback;

    /// <summary>
    /// The instance of the Ground script related to the player's ground
    /// </summary>
    public Ground SelfGround;

    /// <summary>
    /// The instance of the Ground script related to the enemy's ground
    /// </summary>
    public Ground EnemyGround;
    #endregion

    #region Power Up Fields
    /// <summary>
    /// The list of the transforms that determine the possible positions for the PowerUp object
    /// </summary>
    public List<Transform> PowerUpSpawnPositions;

    /// <summary>
    /// The list of PowerUpPlatform
    /// </summary>
    public List<PowerUpPlatform> PowerUpPlatforms;

    /// <summary>
    /// The amount of time to wait to after an Unit is Despawned to Spawn the Unit back in
    /// </summary>
    public float RespawnTime;

    /// <summary>
    /// The PhotonView of this instance that is placed on the GameScene Phonton Object. Should be the ViewID of 1001
    /// </summary>
	public PhotonView ScenePhotonView;
    #endregion

    #region Player Huds
    /// <summary>
    /// The Player's HUD instance that holds all the UI about that player
    /// </summary>
    public PlayerHUD SelfHUD;

    /// <summary>
    /// The Enemy's HUD instance that holds all the UI about that player
    /// </summary>
    public PlayerHUD EnemyHUD;
    #endregion

    #region PowerUp Spawning Fields
    /// <summary>
    /// The initial Spawn Timer value of the PowerUp
    /// </summary>
    public float InitialPowerUpSpawnTimer;

    /// <summary>
    /// The minimum Spawn Timer the PowerUp can ever have
    /// </summary>
    public float MinimumPowerUpSpawnTimer;

    /// <summary>
    /// The amount of reduction (in seconds) everytime the PowerUp spawns in
    /// </summary>
	public float PowerUpSpawnTimerReduction;

    /// <summary>
    /// The time before the PowerUp spawns
    /// </summary>
    public float PrePowerUpEventTime;

    /// <summary>
    /// The current frame PowerUp Spawn Timer value
    /// </summary>
    private float PowerUpSpawnTimer;

    /// <summary>
    /// The current frame PowerUp Particle Timer value
    /// </summary>
    private float CurrentPowerUpSpawnTimer;

    /// <summary>
    /// The current frame PowerUp Particle Timer value
    /// </summary>
    private float CurrentPrePowerUpEventTimer;

    /// <summary>
    /// Whether the PowerUp should be spawning currently
    /// </summary>
    private bool IsSpawningPowerUp;
    #endregion
    
    #region Player End-Game States
    /// <summary>
    /// Whether the Player has clicked on Rematch on the Postgame Result screen
    /// </summary>
    private bool SelfRematch;

    /// <summary>
    /// Whether the Opponent has clicked on Rematch on the Postgame Result screen
    /// </summary>
    private bool OtherRematch;
    #endregion

    #region Boolean Control Fields
    /// <summary>
    /// Whether the game should start a singse player match immediately (This assumes a player is already waiting)
    /// </summary>
    public bool AutoStartBotGame;

    /// <summary>
    /// Whether the enemy has lost
    /// </summary>
    public bool EnemyLost;

    /// <summary>
    /// Whether the player has lost
    /// </summary>
    public bool SelfLost;

    /// <summary>
    /// Whether the enemy is official game over
    /// </summary>
    public bool EnemyGameOver;

    /// <summary>
    /// Whether the player is official game over
    /// </summary>
    public bool SelfGameOver;

    /// <summary>
    /// Whether the player is officially in game and the match is absolutely starting
    /// </summary>
    public bool HasGameStarted;

    /// <summary>
    /// Whether the enemy left the playing room
    /// </summary>
    public bool EnemyLeft;

    /// <summary>
    /// Whether the other player officially started the match
    /// </summary>
    private bool OtherGameStarted;
    #endregion

    #region Timing And Countdown Fields
    /// <summary>
    /// The amount of time the product initial countdown should be at
    /// </summary>
    public float CountdownTime;

    /// <summary>
    /// The current frame countdown value
    /// </summary>
    private float CurrentCountdown;

    /// <summary>
    /// Whether the initial countdown has started
    /// </summary>
    private bool CountdownStarted;

    /// <summary>
    /// The amount of time the attachment selection countdown should be at
    /// </summary>
    public float AttachmentSelectionTime;

    /// <summary>
    /// The current frame attachment selection countdown value
    /// </summary>
    public float CurrentAttachmentTime;

    /// <summary>
    /// Whether the attachment selection countdown has started
    /// </summary>
    private bool AttachmentSelectionStarted;

    /// <summary>
    /// The amount of time it takes for the kicked player to return to the main menu when the room's master ends the match in post-game
    /// </summary>
    public float OnOpponentLeftMainMenuTravelTime;

    /// <summary>
    /// The current frame OnOpponentLeftMainMenuTravelTime value
    /// </summary>
    public float CurrentOnOpponentLeftMainMenuTravelTime;

    /// <summary>
    /// Whether the game forced the player back to the main menu
    /// </summary>
    public bool ForcedMainMenuExit;

    /// <summary>
    /// The amount of time to check if the opponent has left the game on purpose or due to lost connection
    /// </summary>
    public float WaitingForOpponentTime;

    /// <summary>
    /// The current frame opponent time left value
    /// </summary>
    public float CurrentOpponentTimeLeft;

    /// <summary>
    /// Whether the local player is checking when the opponent is officially in the game
    /// </summary>
    public bool IsWaitingForOpponent;
    #endregion

    #region GameObject Fields
    /// <summary>
    /// Main instance of the PowerUp prefab
    /// </summary>
    public Transform PowerUpObject;

    /// <summary>
    /// Instance of the heal feedback GameObject
    /// </summary>
    public HealthFeedbackFlash HealthFlashObject;

    /// <summary>
    /// Instance of the hit feedback GameObject
    /// </summary>
    public HealthFeedbackFlash HitFlashObject;
    #endregion

    #region Post-Game Currency Fields
    /// <summary>
    /// The amount of won games in a session
    /// </summary>
    public int GamesWon;

    /// <summary>
    /// The amount of gems to award per won game
    /// </summary>
    public int OnWonCurrencyIncrease;

    /// <summary>
    /// The amount of trophies to award per won game
    /// </summary>
    public int OnWonTrophiesIncrease;

    /// <summary>
    /// The amount of loses games in a session
    /// </summary>
    public int GamesLost;

    /// <summary>
    /// The amount of gems to award per lost game
    /// </summary>
    public int OnLostCurrencyIncrease;

    /// <summary>
    /// The amount of trophies to remove per won game
    /// </summary>
    public int OnLostTrophiesDecrease;

    /// <summary>
    /// The amount of powerups spawned in a session
    /// </summary>
    public int NumberOfPowerUpsSpawned;

    /// <summary>
    /// The amount of earned gems in a session
    /// </summary>
    public int TotalNumberOfGemsEarnedInSession;
    #endregion

    #region Boolean Control Fields
    /// <summary>
    /// Whether the player has set it so that they want to join a custom game
    /// </summary>
    public bool IsJoiningCustomRoom;
    #endregion

    #region Other Control Fields
    /// <summary>
    /// Whether the game is waiting to end the game until the last projectile is destroyed
    /// </summary>
    private bool WaitingForEndGame;

    /// <summary>
    /// The amount of time the game should wait after starting a matchmaking in case the opponent is a bot
    /// </summary>
    public float BotMatchDelay;

    /// <summary>
    /// The room ID received from a custom game creation
    /// </summary>
    public string CustomGameRoomID;

    /// <summary>
    /// The name of the friend that is currently invited to the room
    /// </summary>
    public string CustomGameFriendName;

    /// <summary>
    /// The attachment type the player currently has.  Need to save it because they could trigger a leave room first before the actual match starts, which would wipe out of all scene data
    /// </summary>
    public StatAttachments ChosenAttachment;
    #endregion

    #region Private Fields
    /// <summary>
    /// The current frame bot countdown value
    /// </summary>
    private float CurrentBotCountdown;

    /// <summary>
    /// Whether the game is waiting for the bot countdown to finish before issuing a match
    /// </summary>
    private bool WaitingForBot;
    #endregion

    #region Particle Systems
    /// <summary>
    /// The instance of the cyan player pyrotechnics particles
    /// </summary>
    public ParticleSystem CyanEntryPyro;

    /// <summary>
    /// The instance of the orange player pyrotechnics particles
    /// </summary>
    public ParticleSystem OrangeEntryPyro;

    /// <summary>
    /// The instance of the game win celebratory particles
    /// </summary>
    public ParticleSystem GameWonPyro;

    /// <summary>
    /// The instance of the game lose celebratory particles
    /// </summary>
    public ParticleSystem GameLostPyro;

    /// <summary>
    /// The rim effect of the player's ground
    /// </summary>
    public RimLights CyanRim;

    /// <summary>
    /// The rim effect of the enemy's ground
    /// </summary>
    public RimLights OrangeRim;
    #endregion

    #region Room State Info
    /// <summary>
    /// The current state of the room
    /// </summary>
    public RoomState CurrentRoomState;

    /// <summary>
    /// Whether the player is inviting a a friend
    /// </summary>
    public bool IsInvitingFriendToMatch;

    /// <summary>
    /// Whether the player is accepting an invite
    /// </summary>
    public bool IsAcceptingInvite;

    /// <summary>
    /// Whether the bot is the one to accept the invite
    /// </summary>
    public bool IsBotFriend;

    /// <summary>
    /// The invited friend's name if there is one
    /// </summary>
    public string InvitedFriendName;

    /// <summary>
    /// The name of the inviting friend if there is one
    /// </summary>
    public string JoiningFriendName;

    /// <summary>
    /// The room the friend is in
    /// </summary>
    public string JoiningRoomID;
    #endregion

    #region Tips
    /// <summary>
    /// The last number that was generated for Tips for the loading message
    /// </summary>
    public int LastTipIndex = -1;

    /// <summary>
    /// The list of tips
    /// </summary>
    public List<string> Tips;
    #endregion

    #region Ambient Objects
    /// <summary>
    /// The time since the last successful projectile hit
    /// </summary>
    public float TimeSinceLastSuccessfulHit;

    /// <summary>
    /// The maximum time it should take for a projectile to hit the enemy
    /// </summary>
    public float MaxTimeAllowedForLastSuccesfulHit;

    /// <summary>
    /// The crowd ambient particles at the beginning of each match
    /// </summary>
    public ParticlesHolder CrowdParticles;

    /// <summary>
    /// The flashes particle system
    /// </summary>
    public ParticleSystem CameraFlashes;

    /// <summary>
    /// The ground lines particles
    /// </summary>
    public FOWLines GroundLines;
    #endregion
    
    /// <summary>
    /// Custom connection states
    /// </summary>
    public PhotonServerSource PhotonSource = PhotonServerSource.None;

    /// <summary>
    /// Whether the connection is finalized and active with Photon
    /// </summary>
    public bool IsPhotonConnected;


    /// <summary>
    /// Called at the beginning of the game.  Primarily to set the target frame rate for the device
    /// </summary>
    void Awake ()
    {
        // Caps rendering at 30 frames per second on every device.
        Application.targetFrameRate = 30;
    }


    /// <summary>
    /// Called per frame.  Mainly for updating timers
    /// </summary>
    void Update() {

        if (WaitingForBot)
        {
            // This countdown only runs in open rooms, and it is stopped by ShowAttachments or by
            // OppponentLeftGame.
            CurrentBotCountdown -= Time.deltaTime;
            if (CurrentBotCountdown < 0)
            {
                WaitingForBot = false;
                CurrentBotCountdown = 0;
                StartSinglePlayer(true);
            }
        }

        if (IsSpawningPowerUp)
        {
            CurrentPowerUpSpawnTimer -= Time.deltaTime;
            // Both timers count down together. The pre-event timer reaches zero
            // PrePowerUpEventTime seconds before the spawn timer does.
            if (CurrentPrePowerUpEventTimer > 0)
            {
                CurrentPrePowerUpEventTimer -= Time.deltaTime;
                if (CurrentPrePowerUpEventTimer <= 0)
                {
                    CurrentPrePowerUpEventTimer = 0;
                    PrePowerUpEvent();
                }
            }
            // CreatePowerUp clears IsSpawningPowerUp, so this fires once per cycle rather than
            // every frame.
            if (CurrentPowerUpSpawnTimer <= 0)
            {
                CurrentPowerUpSpawnTimer = 0;
                CreatePowerUp();
            }
        }

        if (AttachmentSelectionStarted)
        {
            CurrentAttachmentTime -= Time.deltaTime;
            if (CurrentAttachmentTime <= 0)
            {
                CurrentAttachmentTime = 0;
                AttachmentSelectionStarted = false;
                InitiateMatch();
            }
        }

        if (CountdownStarted)
        {
            CurrentCountdown -= Time.deltaTime;
            if (CurrentCountdown <= 0)
            {
                CurrentCountdown = 0;
                CountdownStarted = false;

                SendGameStarted();
            }
        }
        if (IsWaitingForOpponent)
        {
            CurrentOpponentTimeLeft -= Time.deltaTime;
            if (CurrentOpponentTimeLeft <= 0)
            {
                IsWaitingForOpponent = false;
                CurrentOpponentTimeLeft = 0;
                OppponentLeftGame();
            }
        }

        if (ForcedMainMenuExit)
        {
            CurrentOnOpponentLeftMainMenuTravelTime -= Time.deltaTime;
            if (CurrentOnOpponentLeftMainMenuTravelTime <= 0)
            {
                // The kicked player leaves the post-game as the player's own quit does
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.POSTGAME_EXIT);
                Singleton<UIManager>.Instance.MoveTanks();
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.MAINMENU_ENTER);
                // ResetGameScene clears ForcedMainMenuExit, so this exit runs a single time.
                ResetGameScene();
            }
        }

        // Feeds the crowd-cheer decision in DealNetworkDamage.
        if (HasGameStarted)
        {
            TimeSinceLastSuccessfulHit += Time.deltaTime;
        }
    }

    /// <summary>
    /// Triggers the login process to Photon.  Fractured from the actual logging in process to prevent multiple logging in
    /// </summary>
    public void ConnectToPhoton()
    {
        // Any state other than Disconnected, including connecting or disconnecting, ignores the
        // call. This avoids starting a second login.
        if (PhotonNetwork.connectionState != ConnectionState.Disconnected)
        {
            //Trying to connect while actively connected to somewhere
            return;
        }

        StartCoroutine(WaitForSource());
    }

    /// <summary>
    /// Determins the logging in process to Photon based on the source that the login is intended for
    /// </summary>
    IEnumerator WaitForSource()
    {
        // Waits until other code chooses where to connect. Nothing connects while the source is
        // None.
        while (PhotonSource == PhotonServerSource.None)
        {
            yield return null;
        }

        // PUN keeps the connection for 5 seconds after the app goes to the background before
        // dropping it.
        PhotonNetwork.BackgroundTimeout = 5;
        // Joining the lobby automatically is what leads to OnJoinedLobby, which marks the client
        // connected and returns it to the main menu.
        PhotonNetwork.autoJoinLobby = true;
        switch (PhotonSource)
        {
            case PhotonServerSource.Auto:
                PhotonNetwork.ConnectUsingSettings(Application.version);
                break;
            case PhotonServerSource.Playfab:
                // Reads back the region number stored by OnJoinedLobby or OnConnectedToMaster. A
                // missing PhotonRegion entry makes Find return null, and non-numeric text makes
                // int.Parse throw.
                int regionCode = int.Parse(Singleton<PlayfabManager>.Instance.PlayerData.CurrentPlayerData.Find(item => item.TypeOfData == PlayerDataType.PhotonRegion).DataValue);
                PhotonNetwork.ConnectToRegion((CloudRegionCode)regionCode, Application.version);
                break;
        }        
    }

    /// <summary>
    /// Disconnect from photon in case we need to connect from another server
    /// </summary>
    public void DisconnectFromPhoton()
    {
        PhotonNetwork.Disconnect();
    }


    /// <summary>
    /// Called when the player presses the PLAY or PLAY FRIEND buttons.  Creates a room or joins a random one depending on whether the player is inviting or joining a friend, respectfully
    /// </summary>
    public void PlayGame()
    {
        if (Singleton<FTUEManager>.Instance.CurrentFTUEState == FTUEState.FirstOnlineGame)
        {
            Singleton<FTUEManager>.Instance.StartFirstOnlineGame();
        }

        if (IsInvitingFriendToMatch)
        {
            if (IsBotFriend)
            {
                // The friend's name is passed into the room coroutine as an argument, so clearing
                // InvitedFriendName at the end of this method does not affect it.
                CreateRoom(RoomState.Singleplayer, InvitedFriendName);
                Singleton<AIController>.Instance.IssueMatch();
            }
            else
            {
                CreateRoom(RoomState.Multiplayer, InvitedFriendName);
                Singleton<CustomFriendsList>.Instance.InviteFriend(InvitedFriendName);
            }
            Singleton<UIManager>.Instance.MatchMakingStatusText.text = "Waiting for Friend...";
        }
        else if (IsAcceptingInvite)
        {
            // Copied out before ResetInviteData clears IsBotFriend at the end of this method.
            // OnJoinedRoom reads it later.
            AutoStartBotGame = IsBotFriend;
            if (IsBotFriend)
            {
                CreateRoom(RoomState.Singleplayer, JoiningFriendName);
            }
            else
            {
                Singleton<PlayfabManager>.Instance.Messages.AcceptMatchInvitation(JoiningFriendName, JoiningRoomID);
            }
            Singleton<UIManager>.Instance.MatchMakingStatusText.text = "Joining Friend's match...";
        }
        else
        {
            PhotonNetwork.JoinRandomRoom();
            Singleton<UIManager>.Instance.MatchMakingStatusText.text = "Finding an Opponent...";
        }
        
        //Get Tips
        bool isSame = true;
        // Draws again until the index differs from the last one, so the same tip never appears
        // twice in a row.
        int randNum = 0;
        while (isSame)
        {
            randNum = Random.Range(0, Tips.Count);
            if (randNum != LastTipIndex)
                isSame = false;
        }
        LastTipIndex = randNum;
        Singleton<UIManager>.Instance.MatchmakingTipsText.text = Tips[randNum];

        Singleton<TankManager>.Instance.PrepareSelfMatchmakingPanel();
        Singleton<PlayfabManager>.Instance.SetOnlineStatus((int)PlayerStatus.Matchmaking);
        Singleton<CustomFriendsList>.Instance.RejectAllInvites();

        CurrentGameState = GameState.MatchMaking;

        // Clears the invite state only after it has been used above.
        ResetInviteData();
        
    }

    /// <summary>
    /// Resets the invite and joining data for the friend room
    /// </summary>
    /// <param name="cancelMatchmaking"></param>
    public void ResetInviteData(bool cancelMatchmaking = false)
    {
        // Only an accepted invite is declined back to the inviting friend. Invites the player sent
        // are left alone here.
        if (cancelMatchmaking && IsAcceptingInvite)
        {
            Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.NOTIF_TOASTER_ENTER);
            Singleton<PlayfabManager>.Instance.Messages.DeclineMatchInvitation(JoiningFriendName, JoiningRoomID);
        }

        IsInvitingFriendToMatch = false;
        IsAcceptingInvite = false;
        IsBotFriend = false;
        InvitedFriendName = string.Empty;
        JoiningFriendName = string.Empty;
        JoiningRoomID = string.Empty;
    }

    /// <summary>
    /// Selects the tank style for the instance of this script according to an integer that represents the desired style
    /// </summary>
    /// <param name="index">The desired style in integer form</param>
    public void SelectTank(int index)
    {
        SelfInfo.Style = (TanksStyle)index;
    }

    /// <summary>
    /// Selects the skin index for the instance of this script
    /// </summary>
    /// <param name="skinIndex">The skin index according to the arrays in the TankManager instance</param>
    public void SelectSkin(int skinIndex)
    {
        SelfInfo.SelectedSkin = skinIndex;
    }

    /// <summary>
    /// Creates a room in the photon server of the room state the player is in, e.g. singlepalyer, multiplayer, or an open server.
    /// </summary>
    /// <param name="newRoomState">The type of room this instance is trying to create</param>
    /// <param name="specificUser">The name of the friend the player intends to play with</param>
    public void CreateRoom(RoomState newRoomState, string specificUser = "") 
    {
        StartCoroutine(CreateRoomOnPhotonAccess(newRoomState, specificUser));
    }

    /// <summary>
    /// Waits until the application is connected to Photon, then starts the creation of the photon room
    /// </summary>
    /// <param name="newRoomState"></param>
    /// <param name="specificUser"></param>
    /// <returns></returns>
    IEnumerator CreateRoomOnPhotonAccess(RoomState newRoomState, string specificUser)
    {

        // IsPhotonConnected is only set by OnJoinedLobby and OnConnectedToMaster. This waits for
        // both the library state and those callbacks.
        while (PhotonNetwork.connectionState != ConnectionState.Connected || !IsPhotonConnected)
        {
            yield return null;
        }

        // Photon cannot create a room while still inside one. The loop that follows waits until
        // the leave has completed before creating the new room.
        if (PhotonNetwork.room != null)
        {
            //Already in a room, need to leave first
            PhotonNetwork.LeaveRoom();
            
        }

        //wait for client to leave the room
        while (PhotonNetwork.room != null)
            yield return null;

        // Set only after the old room is gone, because leaving can trigger callbacks that read or
        // reset CurrentRoomState.
        CurrentRoomState = newRoomState;

        RoomOptions opts = new RoomOptions();
        CustomGameRoomID = System.Guid.NewGuid().ToString();
        // A Guid in its default form is 36 characters. Substring(31, 5) keeps the last five hex
        // digits of its final group, giving a short room name such as "3f9a1". Short IDs are not
        // guaranteed unique across rooms.
        CustomGameRoomID = CustomGameRoomID.Substring(31, 5);

        // RoomState.None sets no options and creates no room, yet the online status below still
        // switches to Matchmaking.
        switch (CurrentRoomState)
        {
            case RoomState.None:
                break;
            case RoomState.Open:
                // Open rooms are visible and open, so JoinRandomRoom from other players can land
                // in them.
                opts.MaxPlayers = 2;
                opts.IsVisible = true;
                opts.IsOpen = true;
                PhotonNetwork.CreateRoom(CustomGameRoomID, opts, null);
                break;
            case RoomState.Multiplayer:
                // Invisible but open. It can only be joined by its exact name, which is the
                // CustomGameRoomID sent with a friend invite.
                opts.MaxPlayers = 2;
                opts.IsVisible = false;
                opts.IsOpen = true;
                PhotonNetwork.CreateRoom(CustomGameRoomID, opts, null);
                break;
            case RoomState.Singleplayer:
                // Closed, invisible and limited to one player, so no one else can join while the
                // local player faces a bot.
                opts.MaxPlayers = 1;
                opts.IsVisible = false;
                opts.IsOpen = false;
                // Once the tutorial is finished, the named bot is picked here, before the room
                // exists. StartSinglePlayer can then be called with chooseRandom false.
                if (Singleton<FTUEManager>.Instance.CurrentFTUEState == FTUEState.Finished)
                {
                    Singleton<AIController>.Instance.ChooseSpecificBot(specificUser);
                }
                else
                {
                    Singleton<AIController>.Instance.ChooseTutorialBot();
                }
                PhotonNetwork.CreateRoom(CustomGameRoomID, opts, null);
                break;
            default:
                break;
        }

        Singleton<PlayfabManager>.Instance.SetOnlineStatus((int)PlayerStatus.Matchmaking);
    }

    /// <summary>
    /// Callback for when the client cannot immediately join a random room.
    /// Creates an open room to join
    /// </summary>
    public void OnPhotonRandomJoinFailed()
    {
        CreateRoom(RoomState.Open);
    }

    /// <summary>
    /// Callback for when the client has connected to the master server
    /// </summary>
    public void OnJoinedLobby()
    {
        // Reaching the lobby also clears any no-internet screen and puts the game state back to
        // the main menu.
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.NO_INTERNET_EXIT);
        CurrentGameState = GameState.MainMenu;

        IsPhotonConnected = true;
        // Stores the preferred region as its integer value, so the Playfab login path can
        // reconnect to the same region.
        Singleton<PlayfabManager>.Instance.PlayerData.UpdateSpecificUserData(PlayerDataType.PhotonRegion, ((int)PhotonNetwork.PhotonServerSettings.PreferredRegion).ToString(), false);
    }

    /// <summary>
    /// Callback for when the client has connectd to a region of servers
    /// </summary>
    public void OnConnectedToMaster()
    {
        IsPhotonConnected = true;
        Singleton<PlayfabManager>.Instance.PlayerData.UpdateSpecificUserData(PlayerDataType.PhotonRegion, ((int)PhotonNetwork.PhotonServerSettings.PreferredRegion).ToString(), false);
    }

    /// <summary>
    /// Callback for when the client has joined a room
    /// </summary>
    public void OnJoinedRoom()
    {
        // A third player in the room leaves it and looks for another random room.
        if (PhotonNetwork.room.playerCount > 2)
        {
            PhotonNetwork.LeaveRoom();
            PhotonNetwork.JoinRandomRoom();    
        }
        else
        {
            // During the first tutorial game nothing is announced and no bot countdown runs. The
            // tutorial flow drives the match instead.
            if (Singleton<FTUEManager>.Instance.CurrentFTUEState == FTUEState.FirstGame)
            {
                return;
            }

            // Set in PlayGame when accepting a bot's invite. The bot was already chosen in
            // CreateRoom, so no random pick happens.
            if (AutoStartBotGame)
            {
                StartSinglePlayer(false);
            }
            else
            {
                // OthersBuffered keeps the announcement in the room, so an opponent who joins
                // after this client still gets this client's name, tank, skin, upgrades and ID.
                ScenePhotonView.RPC("OtherPlayerJoined", PhotonTargets.OthersBuffered, SelfInfo.Name, (int)SelfInfo.Style, SelfInfo.SelectedSkin, SelfInfo.NumberOfUpgrades, SelfInfo.PlayFabID);
            }

            // In an open room a bot countdown starts. If no opponent arrives within BotMatchDelay
            // seconds, Update switches the room to single player with a random bot.
            // ShowAttachments cancels the countdown when an opponent is found.
            if (CurrentRoomState == RoomState.Open)
            {
                WaitingForBot = true;
                CurrentBotCountdown = BotMatchDelay;
            }
        }
    }


    /// <summary>
    /// Callback for when a player left the room.  
    /// </summary>
    /// <param name="otherPlayer">The other player information</param>
    public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Debug.LogWarning("A player left your room, room player count : " + PhotonNetwork.room.playerCount);
        // Once the opponent is known to have left, later disconnect events are ignored.
        if (!EnemyLeft)
        {
            if (PhotonNetwork.connectionState != ConnectionState.Disconnected)
            {
                if (PhotonNetwork.room.playerCount < 2)
                {
                    // If either side has already reached game over, the post-game screen is up, so
                    // the leave is handled as a declined rematch. -1 is not the local unit's
                    // index, so this takes the delayed forced-exit path.
                    if (SelfGameOver || EnemyGameOver)
                    {
                        NetworkRematchDeclined(-1);
                    }
                    else
                    {
                        OppponentLeftGame();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Callback for when the client failed to join a room
    /// </summary>
    public void OnPhotonJoinRoomFailed()
    {
        Singleton<UIManager>.Instance.OnInviteDeclined();
        Singleton<UIManager>.Instance.OnRoomNotFoundEnter();
    }

    /// <summary>
    /// PunRPC to signal the other player to set their enemy data for their own instance
    /// </summary>
    /// <param name="playerName">The player's player name</param>
    /// <param name="tankStyle">The player's tank style</param>
    /// <param name="selectedSkin">The player's selected skin for the style</param>
    /// <param name="numberOfUpgrades">The number of upgrades the player has for the style</param>
    /// <param name="playfabID">The unique ID given by Playfab</param>
    [PunRPC]
    void OtherPlayerJoined(string playerName, int tankStyle, int selectedSkin, int numberOfUpgrades, string playfabID)
    {
        SetEnemyData(playerName, (TanksStyle)tankStyle, selectedSkin, numberOfUpgrades, playfabID);
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.MATCHMAKING_OPPONENTFOUND);
        Singleton<TankManager>.Instance.PrepareOpponentMatchmakingPanel();
        ShowAttachments();
    }

    /// <summary>
    /// Sets the Enemy Data
    /// </summary>
    /// <param name="playerName">The player's player name</param>
    /// <param name="tankStyle">The player's tank style</param>
    /// <param name="selectedSkin">The player's selected skin for the style</param>
    /// <param name="numberOfUpgrades">The number of upgrades the player has for the style</param>
    /// <param name="playfabID">The unique ID given by Playfab</param>
    private void SetEnemyData(string playerName, TanksStyle tankStyle, int selectedSkin, int numberOfUpgrades, string playfabID)
    {
        EnemyInfo.Name = playerName;
        EnemyInfo.Style = tankStyle;
        EnemyInfo.SelectedSkin = selectedSkin;
        EnemyInfo.NumberOfUpgrades = numberOfUpgrades;
        EnemyInfo.PlayFabID = playfabID;
        Singleton<UIManager>.Instance.MatchMakingEnemyNameText.text = playerName;
        Singleton<UIManager>.Instance.MatchMakingEnemyTankNameText.text = Singleton<TankManager>.Instance.GetTankName((int)EnemyInfo.Style);
    }



    /// <summary>
    /// Called when the client has failed to connect to a server
    /// </summary>
    /// <param name="cause">The reason for failure</param>
    public void OnConnectionFail(DisconnectCause cause)
    {
        Debug.Log(cause.ToString());
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.NO_INTERNET_FORCED_EXIT);
        // The notification depends on where the player was. Only the main menu shows the
        // no-internet screen, and every state ends with a full scene reset.
        switch (CurrentGameState)
        {
            case GameState.Login:
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.NOTIFICATION_GAME_DISCONNECTED_ENTER);
                break;
            case GameState.MainMenu:
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.NO_INTERNET_ENTER);
                break;
            case GameState.MatchMaking:
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.NOTIFICATION_GAME_DISCONNECTED_ENTER);
                break;
            case GameState.InGame:
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.NOTIFICATION_GAME_DISCONNECTED_ENTER);
                break;
            default:
                break;
        }
        
        ResetGameScene();
    }

    /// <summary>
    /// Called when the client has failed to connect to Photon's servers
    /// </summary>
    /// <param name="cause">The reason for failure</param>
    public void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.Log(cause.ToString());
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.NO_INTERNET_FORCED_EXIT);
        switch (CurrentGameState)
        {
            case GameState.Login:
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.NOTIFICATION_GAME_DISCONNECTED_ENTER);
                break;
            case GameState.MainMenu:
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.NO_INTERNET_ENTER);
                break;
            case GameState.MatchMaking:
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.NOTIFICATION_GAME_DISCONNECTED_ENTER);
                break;
            case GameState.InGame:
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.NOTIFICATION_GAME_DISCONNECTED_ENTER);
                break;
            default:
                break;
        }
        ResetGameScene();
    }

    /// <summary>
    /// Processess the scenario when the other player left the room in the middle of a match
    /// </summary>
    private void OppponentLeftGame()
    {
        // SelfGameOver is set first so that GameLostNetworked below does not start
        // WaitForFinalProjectileToFinish. It also means the GameOverNetworked call that follows
        // finds both game-over flags set and goes straight to the "Enemy Left" result.
        SelfGameOver = true;
        EnemyLeft = true;
        WaitingForBot = false;
        Singleton<UIManager>.Instance.CompleteCurrentAnimations();
        // Cancels coroutines this component is still running, such as a pending DelayedGameOver or
        // the final-projectile wait, so they cannot raise a second game over afterwards.
        StopAllCoroutines();
        // -1 matches no unit's PlayerIndex, so both calls record the result against the enemy
        // side.
        GameLostNetworked(-1, Vector3.zero);
        GameOverNetworked(-1);
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.INGAME_OPPONENT_QUIT);
    }

    /// <summary>
    /// Triggers the transition effect before a Power Up spawns
    /// </summary>
    private void PrePowerUpEvent()
    {
        Singleton<AudioManager>.Instance.PlayClip(SFXType.PrePowerUp);
        // The client that owns the spawn timer raises the platforms on every client. The warning
        // sound plays only here.
        ScenePhotonView.RPC("BringPowerUpPlatformsUp", PhotonTargets.All);
    }

    /// <summary>
    /// Firing all platform transition events
    /// </summary>
    [PunRPC]
    void BringPowerUpPlatformsUp()
    {
        foreach (var item in PowerUpPlatforms)
        {
            item.EnterAnimation.PlayInAnimation();
        }
    }

    /// <summary>
    /// Firing all platform transition events
    /// </summary>
    public void BringPowerUpPlatformsDown()
    {
        foreach (var item in PowerUpPlatforms)
        {
            item.ExitAnimation.PlayInAnimation();
        }
    }

    /// <summary>
    /// The function that is used to instantiate the tutorial Unit in the game
    /// </summary>
    /// <param name="playerID">The Photon ID that will be placed on the instance</param>
    /// <returns>The instantiated Unit control module</returns>
    ControlModule CreateTutorialPlayerUnit(int playerID)
    {
        Transform CreatedPlayer = PhotonNetwork.Instantiate("Unit", SelfGround.SpecificPos(1, 2), Quaternion.identity, 0).transform;
        // Whatever height the ground returns, units are placed at y = -1.
        CreatedPlayer.position = new Vector3(CreatedPlayer.position.x, -1, CreatedPlayer.position.z);
        ControlModule CM = CreatedPlayer.GetComponent<ControlModule>();
        CM.PlayerIndex = playerID;
        CM.SetTankInformation(Singleton<TankManager>.Instance.TutorialPlayerTankStyle, -1);
        // The tutorial units cannot die. Regular units below explicitly can.
        CM.HealthMod.CantDie = true;
        return CM;
    }

    /// <summary>
    /// The function that is used to instantiate the player Unit in the game
    /// </summary>
    /// <param name="playerID">The Photon ID that will be placed on the instance</param>
    /// <param name="style">The TankStyle to assign to the ControlModule</param>
    /// <param name="skinIndex">The skin index to use for the TankStyle</param>
    /// <returns>The instantiated Unit control module</returns>
    ControlModule CreatePlayerUnit(int playerID, TanksStyle style, int skinIndex)
    {
        Transform CreatedPlayer = PhotonNetwork.Instantiate("Unit", SelfGround.RandomPos(), Quaternion.identity, 0).transform;
        CreatedPlayer.position = new Vector3(CreatedPlayer.position.x, -1, CreatedPlayer.position.z);
        ControlModule CM = CreatedPlayer.GetComponent<ControlModule>();
        CM.PlayerIndex = playerID;
        CM.SetTankInformation(style, skinIndex);
        CM.HealthMod.CantDie = false;
        return CM;
    }

    /// <summary>
    /// The function that is used to instantiate the tutorial bot Unit in the game
    /// </summary>
    /// <returns>The instantiated Unit control module</returns>
    public ControlModule CreateTutorialBotUnit()
    {
        Transform CreatedPlayer = PhotonNetwork.Instantiate("Unit", EnemyGround.CenterPos(), Quaternion.identity, 0).transform;
        CreatedPlayer.position = new Vector3(CreatedPlayer.position.x, -1, CreatedPlayer.position.z);
        // Only the tutorial bot is turned 180 degrees about y.
        CreatedPlayer.Rotate(0, 180, 0);
        ControlModule CM = CreatedPlayer.GetComponent<ControlModule>();
        CM.PlayerIndex = 2;
        CM.SetTankInformation(Singleton<TankManager>.Instance.TutorialBotTankStyle, 0);
        CM.OverrideUpgradesForBot(Singleton<AIController>.Instance.CurrentBotData.NumberOfUpgrades);
        // Integer Range(0, 4) picks an attachment index from 0 to 3.
        CM.ChooseAttachment(UnityEngine.Random.Range(0, 4));
        CM.SetTutorialBotUpgrade();
        CM.HealthMod.CantDie = true;
        return CM;
    }

    /// <summary>
    /// The function that is used to instantiate a bot Unit in the game
    /// </summary>
    /// <param name="specificPos">The position to spawn the Unit at, or Vector3.zero for a random position on the enemy ground</param>
    /// <returns>The instantiated Unit control module</returns>
    public ControlModule CreateBotUnit(Vector3 specificPos)
    {
        // The zero vector means "pick a random spot on the enemy ground", so a bot cannot be
        // placed at the exact origin.
        Transform CreatedPlayer = PhotonNetwork.Instantiate("Unit", specificPos == Vector3.zero ? EnemyGround.RandomPos() : specificPos, Quaternion.identity, 0).transform;
        CreatedPlayer.position = new Vector3(CreatedPlayer.position.x, -1, CreatedPlayer.position.z);
        ControlModule CM = CreatedPlayer.GetComponent<ControlModule>();
        // The bot always takes index 2, while the local unit takes its Photon player ID.
        CM.PlayerIndex = 2;
        // Integer Range excludes its maximum, so the skin index is either -1 or 0.
        CM.SetTankInformation(Singleton<AIController>.Instance.Style, UnityEngine.Random.Range(-1,1));
        CM.OverrideUpgradesForBot(Singleton<AIController>.Instance.CurrentBotData.NumberOfUpgrades);
        CM.ChooseAttachment(UnityEngine.Random.Range(0, 4));
        CM.HealthMod.CantDie = false;
        return CM;
    }

    /// <summary>
    /// Triggers an RPC called "GameLostNetworked" to the players to that the client that has lost the match would respawn and play the Despawn FX
    /// </summary>
    /// <param name="playerID">The Photon ID of the player to invoke the action to</param>
    /// <param name="pos">The position for the FX to be placed</param>
    public void GameLost(int playerID, Vector3 pos)
    {
        ScenePhotonView.RPC("GameLostNetworked", PhotonTargets.All, playerID, pos);
    }

    /// <summary>
    /// PunRPC called when the game has registered a loss for a player
    /// </summary>
    /// <param name="playerID">The Photon ID of the player that lost</param>
    /// <param name="pos">The last position the game was at when it was lost for the FX</param>
    [PunRPC]
    private void GameLostNetworked(int playerID, Vector3 pos)
    {
        Singleton<AIController>.Instance.StopBotActions();
        // Any loss also stops the bot, the power-up label and further power-up spawning on this
        // client.
        PowerUpText.RemoveTarget();
        IsSpawningPowerUp = false;
        // Starts at most one wait per match. In a draw GameLostNetworked runs once for each side,
        // and WaitingForEndGame stops the second call from starting another coroutine.
        if (!SelfGameOver && !WaitingForEndGame)
        {
            StartCoroutine(WaitForFinalProjectileToFinish());
        }
        // A null local unit, or any ID that is not the local unit's, including -1, is treated as
        // the enemy losing.
        if (Singleton<Controller>.Instance.ControlledUnit == null || playerID != Singleton<Controller>.Instance.ControlledUnit.PlayerIndex)
        {
            EnemyLost = true;
            if (CurrentRoomState != RoomState.Singleplayer)
            {
                // Positions sent by the other client are in that client's frame. Each side views
                // the arena from its own end, so z is mirrored. In single player both units live
                // on this client and need no flip.
                pos.z = -pos.z;
            }
            else
            {
                // Only in single player is the enemy unit (the bot) owned here, so only then is it
                // despawned locally.
                Singleton<AIController>.Instance.ControlledUnit.Despawn();
            }
        }
        else
        {
            SelfLost = true;
            Singleton<Controller>.Instance.ControlledUnit.Despawn();
        }
        // No death effect when the enemy simply left, because the position would be the zero
        // vector passed by OppponentLeftGame.
        if (!EnemyLeft)
            Instantiate(DeathVFX, pos, DeathVFX.rotation);
    }

    /// <summary>
    /// Sets the game officially overs when all projectiles are destroyed
    /// </summary>
    /// <param name="playerID">The Photon ID of the player that should set the game over</param>
    public void SetGameOver(int playerID)
    {
        StartCoroutine(DelayedGameOver(playerID));
    }

    /// <summary>
    /// Adds a delay to setting the game over as to make sure all VFX Happen and there are no awkward pauses
    /// </summary>
    /// <param name="playerID">The Photon ID of the player that should set the game over</param>
    IEnumerator DelayedGameOver(int playerID)
    {
        // The one-second pause lets death and hit effects finish before the post-game screen
        // appears.
        yield return new WaitForSeconds(1f);
        ScenePhotonView.RPC("GameOverNetworked", PhotonTargets.All, playerID);
    }

    /// <summary>
    /// PunRPC that sets the game over for the Photon ID of the client
    /// </summary>
    /// <param name="playerID">The Photon ID of the client that is game over</param>
    [PunRPC]
    private void GameOverNetworked(int playerID)
    {
        Singleton<AudioManager>.Instance.SwitchAmbientSource(false);
        Singleton<TankManager>.Instance.PreparePostGamePanel();
        HitFlashObject.StopFlashing();
        HealthFlashObject.StopFlashing();
        SelfGround.RevealAll(true);
        EnemyGround.RevealAll(true);
        GroundLines.SwitchState(false);
        StopPowerUpSpawn();
        CyanRim.PowerDownRim();
        OrangeRim.PowerDownRim();
        // Records game over for one side per call. The post-game result below is processed only
        // once both sides have reported.
        if (Singleton<Controller>.Instance.ControlledUnit == null || playerID != Singleton<Controller>.Instance.ControlledUnit.PlayerIndex)
        {
            EnemyGameOver = true;
        }
        else
        {
            SelfGameOver = true;
        }

        //Update Self's panel
        Singleton<UIManager>.Instance.PostGameSelfInfo.Name.text = SelfInfo.Name;
        Singleton<UIManager>.Instance.PostGameSelfInfo.TankLevelText.text = (SelfInfo.NumberOfUpgrades + 1).ToString();
        switch (SelfInfo.TypeOfAttachment)
        {
            case StatAttachments.None:
                Singleton<UIManager>.Instance.PostGameSelfInfo.AttachmentImage.sprite = NoneAttachmentSprite;
                Singleton<UIManager>.Instance.PostGameSelfInfo.AttachmentDescriptionText.text = "None";
                break;
            case StatAttachments.Health:
                Singleton<UIManager>.Instance.PostGameSelfInfo.AttachmentImage.sprite = HealthAttachmentSprite;
                Singleton<UIManager>.Instance.PostGameSelfInfo.AttachmentDescriptionText.text = "Extra Health";
                break;
            case StatAttachments.Damage:
                Singleton<UIManager>.Instance.PostGameSelfInfo.AttachmentImage.sprite = DamageAttachmentSprite;
                Singleton<UIManager>.Instance.PostGameSelfInfo.AttachmentDescriptionText.text = "Extra Damage";
                break;
            case StatAttachments.Speed:
                Singleton<UIManager>.Instance.PostGameSelfInfo.AttachmentImage.sprite = SpeedAttachmentSprite;
                Singleton<UIManager>.Instance.PostGameSelfInfo.AttachmentDescriptionText.text = "Extra Speed";
                break;
            default:
                break;
        }

        //Update Opponent's panel
        Singleton<UIManager>.Instance.PostGameOpponentInfo.Name.text = EnemyInfo.Name;
        Singleton<UIManager>.Instance.PostGameOpponentInfo.TankLevelText.text = (EnemyInfo.NumberOfUpgrades + 1).ToString();
        switch (EnemyInfo.TypeOfAttachment)
        {
            case StatAttachments.None:
                Singleton<UIManager>.Instance.PostGameOpponentInfo.AttachmentImage.sprite = NoneAttachmentSprite;
                Singleton<UIManager>.Instance.PostGameOpponentInfo.AttachmentDescriptionText.text = "None";
                break;
            case StatAttachments.Health:
                Singleton<UIManager>.Instance.PostGameOpponentInfo.AttachmentImage.sprite = HealthAttachmentSprite;
                Singleton<UIManager>.Instance.PostGameOpponentInfo.AttachmentDescriptionText.text = "Extra Health";
                break;
            case StatAttachments.Damage:
                Singleton<UIManager>.Instance.PostGameOpponentInfo.AttachmentImage.sprite = DamageAttachmentSprite;
                Singleton<UIManager>.Instance.PostGameOpponentInfo.AttachmentDescriptionText.text = "Extra Damage";
                break;
            case StatAttachments.Speed:
                Singleton<UIManager>.Instance.PostGameOpponentInfo.AttachmentImage.sprite = SpeedAttachmentSprite;
                Singleton<UIManager>.Instance.PostGameOpponentInfo.AttachmentDescriptionText.text = "Extra Speed";
                break;
            default:
                break;
        }

        
        // Both sides are over. This block builds the result, rewards and analytics exactly once
        // per match on each client.
        if (SelfGameOver && EnemyGameOver)
        {
            System.Collections.Generic.Dictionary<string, object> _gameplayEvent = new System.Collections.Generic.Dictionary<string, object>();
            // Unit statistics are added only if the match actually started. A match abandoned
            // during the countdown reports only its result.
            if (HasGameStarted)
            {
                _gameplayEvent.Add(GameplayEvent.Gametime.ToString(), Singleton<Controller>.Instance.ControlledUnit.GameTime);
                _gameplayEvent.Add(GameplayEvent.NumberOfTapMoveCommandsIssued.ToString(), Singleton<Controller>.Instance.ControlledUnit.MovementMod.TapMovementPacketsSent);
                _gameplayEvent.Add(GameplayEvent.NumberOfDragMoveCommandsIssued.ToString(), Singleton<Controller>.Instance.ControlledUnit.MovementMod.DragMovementPacketsSent);
                _gameplayEvent.Add(GameplayEvent.NumberOfShootCommandsIssued.ToString(), Singleton<Controller>.Instance.ControlledUnit.ShootingMod.ShootingCommandsSent);
                _gameplayEvent.Add(GameplayEvent.NumberOfPowerUpsCollected.ToString(), Singleton<Controller>.Instance.ControlledUnit.AbilityMod.ManaGained);
                _gameplayEvent.Add(GameplayEvent.NumberOfPowerUpsSpawned.ToString(), NumberOfPowerUpsSpawned);
                // The spawn count is reported once per match and then restarted.
                NumberOfPowerUpsSpawned = 0;
                if (CurrentRoomState == RoomState.Singleplayer)
                    _gameplayEvent.Add(GameplayEvent.BotType.ToString(), Singleton<AIController>.Instance.CurrentBotData.DifficultyLevel);
                else
                    _gameplayEvent.Add(GameplayEvent.BotType.ToString(), "Human");
                _gameplayEvent.Add(GameplayEvent.TankType.ToString(), SelfInfo.Style.ToString());
                _gameplayEvent.Add(GameplayEvent.EnemyTankType.ToString(), EnemyInfo.Style.ToString());
                // These logs only report whether the stats were recorded. They do not affect the
                // result.
                Debug.Log("Game had started");
            }
            else
            {
                Debug.Log("Game never started");
            }
            
            // Primes the start countdown for a rematch.
            CurrentCountdown = CountdownTime;

            if (Singleton<Controller>.Instance.ControlledUnit)
            {
                Singleton<Controller>.Instance.ControlledUnit.Despawn();
            }
            if (Singleton<AIController>.Instance.ControlledUnit)
            {
                Singleton<AIController>.Instance.ControlledUnit.Despawn();
            }

            Singleton<UIManager>.Instance.EnemyHealthBar.RemoveTarget();

            Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.MATCHMAKING_EXIT);
            Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.INGAME_EXIT);

            // While the tutorial is unfinished, the tutorial result screen is shown and the method
            // returns. Quests, rewards, streaks, the reset of HasGameStarted and the gameplay
            // analytics event below are all skipped.
            if (Singleton<FTUEManager>.Instance.CurrentFTUEState == FTUEState.Finished)
            {
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.POSTGAME_ENTER);
            }
            else
            {
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.FTUE_POSTGAME_ENTER);
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.FTUE_MESSAGE_EXIT);
                System.Collections.Generic.Dictionary<string, object> _event = new System.Collections.Generic.Dictionary<string, object>();
                _event.Add(FTUEEvent.EnemyTankDestroyed.ToString(), true);
                Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.FTUE, _event);
                Singleton<FTUEManager>.Instance.ShowResult(!SelfLost);
                return;
            }
            // An opponent already in the friends list counts toward the friends quest and hides
            // the add-friend button. Anyone else gets the button shown.
            if (System.Linq.Enumerable.Contains(System.Linq.Enumerable.ToArray(Singleton<PlayfabManager>.Instance.Friends.FriendsInfo.Keys), EnemyInfo.Name))
            {
                //Triggers faster because of GetFriendsList on log on
                Singleton<PlayfabManager>.Instance.CloudScript.TriggerQuestCounter(QuestTypes.PlayGamesWithFriends);
                Singleton<UIManager>.Instance.PostGameFriendButton.SwitchState(false);
            }
            else
            {
                Singleton<UIManager>.Instance.PostGameFriendButton.SwitchState(true);
            }
            Singleton<PlayfabManager>.Instance.CloudScript.TriggerQuestCounter(QuestTypes.PlayGames);
            // An opponent leaving counts as a win, but trophies and gems are awarded only if the
            // match had started. Otherwise +0 is shown.
            if (EnemyLeft)
            {
                _gameplayEvent.Add(GameplayEvent.GameResult.ToString(), "enemyleft");
                // The local client is the winner here, so its own master-client state is reported.
                _gameplayEvent.Add(GameplayEvent.WasWinnerHost.ToString(), PhotonNetwork.isMasterClient);
                GamesWon++;
                Singleton<AudioManager>.Instance.PlayClip(SFXType.Victory);
                Singleton<AudioManager>.Instance.PlayCharacteVO(CharacterVOType.Win);
                Singleton<AudioManager>.Instance.PlayAudienceSFX(AudienceSFXType.PlayerWon);
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.RESULT_GAME_WON);
                Singleton<UIManager>.Instance.PostGameResultText.text = "Enemy Left!";
                if (HasGameStarted)
                {
                    int trophyChange = Singleton<PlayfabManager>.Instance.TitleData.TrophyGainInformation.GetTrophyChange(true);
                    Singleton<UIManager>.Instance.PostGameSelfInfo.TrophyText.text = "+" + trophyChange;
                    if (Singleton<PlayfabManager>.Instance.PlayerData.IsBuffActive)
                    {
                        Singleton<UIManager>.Instance.PostGameSelfInfo.GemsText.text = "+" + OnWonCurrencyIncrease + " +" + Singleton<PlayfabManager>.Instance.TitleData.GemsEarnedOnBuff;
                    }
                    else
                    {
                        Singleton<UIManager>.Instance.PostGameSelfInfo.GemsText.text = "+" + OnWonCurrencyIncrease;
                    }
                    Singleton<PlayfabManager>.Instance.CloudScript.TriggerQuestCounter(QuestTypes.WinGames);
                    Singleton<PlayfabManager>.Instance.Purchases.AddVirtualCurrency(OnWonCurrencyIncrease);
                    Singleton<PlayfabManager>.Instance.PlayerStats.UpdateSpecificUserStat(StatsType.Trophies, SelfInfo.NumberOfTrophies + trophyChange);
                }
                else
                {
                    Singleton<UIManager>.Instance.PostGameSelfInfo.TrophyText.text = "+0";
                    Singleton<UIManager>.Instance.PostGameSelfInfo.GemsText.text = "+0";
                }

                Singleton<PlayfabManager>.Instance.PlayerData.UpdatePlayerStreak(1);

                GameWonPyro.Play();
            }
            else if (SelfLost && !EnemyLost)
            {
                // The value is a magnitude. It is shown with a minus sign and subtracted, so 15
                // against 1000 trophies shows "-15" and stores 985. A zero change shows "+0".
                int trophyChange = Singleton<PlayfabManager>.Instance.TitleData.TrophyGainInformation.GetTrophyChange(false);

                if (CurrentRoomState == RoomState.Singleplayer)
                {
                    _gameplayEvent.Add(GameplayEvent.GameResult.ToString(), "botgamelost");
                    Singleton<AIController>.Instance.ChangeRematchAcceptChance(true);
                }
                else
                {
                    _gameplayEvent.Add(GameplayEvent.GameResult.ToString(), "lost");
                }
                // Remaining health of the winner, the enemy unit, as a percentage of its modified
                // maximum.
                _gameplayEvent.Add(GameplayEvent.WinnerHPRemaining.ToString(), Singleton<Controller>.Instance.EnemyUnit.HealthMod.CurrentHealth / Singleton<Controller>.Instance.EnemyUnit.HealthMod.ModifiedMaximumHealth * 100);
                // The loser is the local client, so the winner was host exactly when this client
                // is not the master client.
                _gameplayEvent.Add(GameplayEvent.WasWinnerHost.ToString(), !PhotonNetwork.isMasterClient);
                _gameplayEvent.Add(GameplayEvent.WinnerNumberOfUpgrades.ToString(), EnemyInfo.NumberOfUpgrades);
                _gameplayEvent.Add(GameplayEvent.LoserNumberOfUpgrades.ToString(), SelfInfo.NumberOfUpgrades);
                _gameplayEvent.Add(GameplayEvent.WinnerAttachmentType.ToString(), EnemyInfo.TypeOfAttachment);
                _gameplayEvent.Add(GameplayEvent.LoserAttachmentType.ToString(), SelfInfo.TypeOfAttachment);
                GamesLost++;
                Singleton<AudioManager>.Instance.PlayClip(SFXType.Defeat);
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.RESULT_GAME_LOST);
                Singleton<AudioManager>.Instance.PlayCharacteVO(CharacterVOType.Lose);
                Singleton<UIManager>.Instance.PostGameResultText.text = "You lost!";
                if (trophyChange != 0)
                {
                    Singleton<UIManager>.Instance.PostGameSelfInfo.TrophyText.text = "-" + trophyChange;
                }
                else
                {
                    Singleton<UIManager>.Instance.PostGameSelfInfo.TrophyText.text = "+0";
                }
                if (Singleton<PlayfabManager>.Instance.PlayerData.IsBuffActive)
                {
                    Singleton<UIManager>.Instance.PostGameSelfInfo.GemsText.text = "+" + OnLostCurrencyIncrease + " +(<color=lime>" + Singleton<PlayfabManager>.Instance.TitleData.GemsEarnedOnBuff + "</color>)";
                }
                else
                {
                    Singleton<UIManager>.Instance.PostGameSelfInfo.GemsText.text = "+" + OnLostCurrencyIncrease;
                }

                Singleton<PlayfabManager>.Instance.Purchases.AddVirtualCurrency(OnLostCurrencyIncrease);
                Singleton<PlayfabManager>.Instance.PlayerStats.UpdateSpecificUserStat(StatsType.Trophies, SelfInfo.NumberOfTrophies - trophyChange);

                GameLostPyro.Play();
                Singleton<PlayfabManager>.Instance.CloudScript.RaiseGameFinishedEvent(true);
                Singleton<PlayfabManager>.Instance.PlayerData.UpdatePlayerStreak(0);
            }
            else if (EnemyLost && !SelfLost)
            {
                int trophyChange = Singleton<PlayfabManager>.Instance.TitleData.TrophyGainInformation.GetTrophyChange(true);
                if (CurrentRoomState == RoomState.Singleplayer)
                {
                    Singleton<AIController>.Instance.ChangeRematchAcceptChance(false);
                    _gameplayEvent.Add(GameplayEvent.GameResult.ToString(), "botgamewon");
                }
                else
                {
                    _gameplayEvent.Add(GameplayEvent.GameResult.ToString(), "won");
                }
                _gameplayEvent.Add(GameplayEvent.WinnerHPRemaining.ToString(), Singleton<Controller>.Instance.ControlledUnit.HealthMod.CurrentHealth / Singleton<Controller>.Instance.ControlledUnit.HealthMod.ModifiedMaximumHealth * 100);
                _gameplayEvent.Add(GameplayEvent.WasWinnerHost.ToString(), PhotonNetwork.isMasterClient);
                _gameplayEvent.Add(GameplayEvent.WinnerNumberOfUpgrades.ToString(), SelfInfo.NumberOfUpgrades);
                _gameplayEvent.Add(GameplayEvent.LoserNumberOfUpgrades.ToString(), EnemyInfo.NumberOfUpgrades);
                _gameplayEvent.Add(GameplayEvent.WinnerAttachmentType.ToString(), SelfInfo.TypeOfAttachment);
                _gameplayEvent.Add(GameplayEvent.LoserAttachmentType.ToString(), EnemyInfo.TypeOfAttachment);
                GamesWon++;
                Singleton<AudioManager>.Instance.PlayClip(SFXType.Victory);
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.RESULT_GAME_WON);
                Singleton<AudioManager>.Instance.PlayCharacteVO(CharacterVOType.Win);
                Singleton<UIManager>.Instance.PostGameResultText.text = "You won!";
                Singleton<UIManager>.Instance.PostGameSelfInfo.TrophyText.text = "+" + trophyChange;
                if (Singleton<PlayfabManager>.Instance.PlayerData.IsBuffActive)
                {
                    Singleton<UIManager>.Instance.PostGameSelfInfo.GemsText.text = "+" + OnWonCurrencyIncrease + " +(<color=lime>" + Singleton<PlayfabManager>.Instance.TitleData.GemsEarnedOnBuff + "</color>)";
                }
                else
                {
                    Singleton<UIManager>.Instance.PostGameSelfInfo.GemsText.text = "+" + OnWonCurrencyIncrease;
                }

                Singleton<PlayfabManager>.Instance.CloudScript.TriggerQuestCounter(QuestTypes.WinGames);
                // A win at full health also counts toward the perfect-game quest.
                if (Singleton<Controller>.Instance.ControlledUnit.HealthMod.IsFullHealth())
                {
                    Singleton<PlayfabManager>.Instance.CloudScript.TriggerQuestCounter(QuestTypes.WinPerfectGames);
                }
                Singleton<PlayfabManager>.Instance.Purchases.AddVirtualCurrency(OnWonCurrencyIncrease);
                Singleton<PlayfabManager>.Instance.PlayerStats.UpdateSpecificUserStat(StatsType.Trophies, SelfInfo.NumberOfTrophies + trophyChange);

                GameWonPyro.Play();
                Singleton<PlayfabManager>.Instance.CloudScript.RaiseGameFinishedEvent(false);
                Singleton<PlayfabManager>.Instance.PlayerData.UpdatePlayerStreak(1);
            }
            else
            {
                // A draw happens when both sides lost, or neither did. It gives the loss gem
                // amount, changes no trophies, plays both pyro effects and resets the streak.
                if (CurrentRoomState == RoomState.Singleplayer)
                {
                    _gameplayEvent.Add(GameplayEvent.GameResult.ToString(), "botgamedrawn");
                }
                else
                {
                    _gameplayEvent.Add(GameplayEvent.GameResult.ToString(), "drawn");
                }
                Singleton<UIManager>.Instance.PostGameResultText.text = "Game drawn!";
                Singleton<AudioManager>.Instance.PlayClip(SFXType.Draw);
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.RESULT_GAME_DRAWN);
                Singleton<UIManager>.Instance.PostGameSelfInfo.TrophyText.text = "+0";
                if (Singleton<PlayfabManager>.Instance.PlayerData.IsBuffActive)
                {
                    Singleton<UIManager>.Instance.PostGameSelfInfo.GemsText.text = "+" + OnLostCurrencyIncrease + " +(<color=lime>" + Singleton<PlayfabManager>.Instance.TitleData.GemsEarnedOnBuff + "</color>)";
                }
                else
                {
                    Singleton<UIManager>.Instance.PostGameSelfInfo.GemsText.text = "+" + OnLostCurrencyIncrease;
                }

                Singleton<PlayfabManager>.Instance.Purchases.AddVirtualCurrency(OnLostCurrencyIncrease);
                GameWonPyro.Play();
                GameLostPyro.Play();
                Singleton<PlayfabManager>.Instance.PlayerData.UpdatePlayerStreak(0);
            }
            // Cleared so the next StartGameNetworked exchange has to happen again before a rematch
            // can begin.
            HasGameStarted = false;
            OtherGameStarted = false;

            if (CurrentRoomState == RoomState.Singleplayer)
            {
                Singleton<AIController>.Instance.ConsiderRematch();
            }


            // The session tally: own wins beside own losses. Draws count in neither.
            // ResetGameScene zeroes both.
            Singleton<UIManager>.Instance.PostGameSelfInfo.ScoreText.text = GamesWon.ToString();
            Singleton<UIManager>.Instance.PostGameOpponentInfo.ScoreText.text = GamesLost.ToString();

            Singleton<CalculateFPS>.Instance.StopRecording();

            //Raise the gameplay event
            Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Gameplay, _gameplayEvent);

            SendGamePerformanceEvent(false);
        }
    }

    /// <summary>
    /// Sends game performance event
    /// </summary>
    /// <param name="wasGameUnsuccessful"></param>
    public void SendGamePerformanceEvent(bool wasGameUnsuccessful)
    {
        System.Collections.Generic.Dictionary<string, object> _gamePerformanceEvent = new System.Collections.Generic.Dictionary<string, object>();
        // Connections other than local network or carrier data, such as no connection, add no
        // connection type.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            _gamePerformanceEvent.Add(GamePerformanceEvent.ConnectionType.ToString(), "local");
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            _gamePerformanceEvent.Add(GamePerformanceEvent.ConnectionType.ToString(), "carrier");
        }
        // The ping is measured at the moment the match ends.
        _gamePerformanceEvent.Add(GamePerformanceEvent.Ping.ToString(), PhotonNetwork.GetPing());
        _gamePerformanceEvent.Add(GamePerformanceEvent.LowestFPS.ToString(), Singleton<CalculateFPS>.Instance.LowestFPS);
        _gamePerformanceEvent.Add(GamePerformanceEvent.HighestFPS.ToString(), Singleton<CalculateFPS>.Instance.HighestFPS);
        _gamePerformanceEvent.Add(GamePerformanceEvent.AverageFPS.ToString(), Singleton<CalculateFPS>.Instance.AverageFPS);
        _gamePerformanceEvent.Add(GamePerformanceEvent.GameUnsuccessful.ToString(), wasGameUnsuccessful);
        Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.GamePerformance, _gamePerformanceEvent);
    }

    /// <summary>
    /// Delegates the task to a PunRPC and deals damage to the Unit instance depending on the given parameters
    /// </summary>
    /// <param name="damage">The amount of damage to deal to the Unit instance</param>
    /// <param name="pos">The position for functions if needed for networking RPC</param>
    /// <param name="type">The type of projactile that caused the damage</param>
    /// <param name="playerID">The player ID of the Photon client that was invoking the damage</param>
    public void DealDamage(float damage, Vector3 pos, PowerUpType type, int playerID)
    {
        ScenePhotonView.RPC("DealNetworkDamage", PhotonTargets.All, damage, pos, (int)type, playerID);
        CameraFlashes.Play();
    }

    /// <summary>
    /// PunRPC that deals damage to the Unit instance depending on the given parameters.  Distinguished between the player's device and the enemy in order to display the proper UI widgets
    /// </summary>
    /// <param name="damage">The amount of damage to deal to the Unit instance</param>
    /// <param name="pos">The position for functions if needed for networking RPC</param>
    /// <param name="type">The type of projactile that caused the damage</param>
    /// <param name="playerID">The player ID of the Photon client that was invoking the damage</param>
    [PunRPC]
    private void DealNetworkDamage(float damage, Vector3 pos, int type, int playerID)
    {
        // The same mirroring rule as in GameLostNetworked: only positions coming from the other
        // client in a multiplayer room get z negated.
        if (playerID != Singleton<Controller>.Instance.ControlledUnit.PlayerIndex && CurrentRoomState != RoomState.Singleplayer)
        {
            pos.z = -pos.z;
        }
        EnableRevealers(pos);
        // The ID is the attacker's. If it is not the local unit, the local unit is the one being
        // hit.
        if (playerID != Singleton<Controller>.Instance.ControlledUnit.PlayerIndex)
        {
            // Hit effects, camera shake and floating text appear only when TakeDamage returns
            // true. The hit sound and the rim flash below play either way.
            if (Singleton<Controller>.Instance.ControlledUnit.HealthMod.TakeDamage(damage))
            {
                
                SpawnDamageVFX(pos, type);
                Singleton<CameraShake>.Instance.ShakeCamera();
                Singleton<UIManager>.Instance.SelfFloatingText.Play((-damage).ToString("F0"), pos);
                Singleton<AudioManager>.Instance.PlayCharacteVO(CharacterVOType.SelfHit);
                Singleton<AudioManager>.Instance.PlayAudienceSFX(AudienceSFXType.PlayerHit);

            }
            Singleton<AudioManager>.Instance.PlayClip(SFXType.SelfHit);
            CyanRim.FlashRim();
        }
        else
        {
            // In single player the bot's health lives on this client, so the damage is applied
            // here. In multiplayer the victim's own client applies it through the branch above,
            // and this client shows only the feedback.
            if (CurrentRoomState == RoomState.Singleplayer)
            {
                if (Singleton<AIController>.Instance.ControlledUnit.HealthMod.TakeDamage(damage))
                {
                    SpawnDamageVFX(pos, type);
                    Singleton<UIManager>.Instance.EnemyFloatingText.Play((-damage).ToString("F0"), pos);
                    Singleton<AudioManager>.Instance.PlayCharacteVO(CharacterVOType.EnemyHit);
                }
            }
            else
            {
                SpawnDamageVFX(pos, type);
                Singleton<UIManager>.Instance.EnemyFloatingText.Play((-damage).ToString("F0"), pos);
                Singleton<AudioManager>.Instance.PlayCharacteVO(CharacterVOType.EnemyHit);
            }
            // Passes whether the time since the last successful hit has reached
            // MaxTimeAllowedForLastSuccesfulHit.
            Singleton<AudioManager>.Instance.PlayAudienceCheer(TimeSinceLastSuccessfulHit >= MaxTimeAllowedForLastSuccesfulHit);
            Singleton<AudioManager>.Instance.PlayClip(SFXType.EnemyHit);
            OrangeRim.FlashRim();
        }
    }

    /// <summary>
    /// Triggers the VFX for damaging on the client side
    /// </summary>
    /// <param name="pos">The position for functions if needed for networking RPC</param>
    /// <param name="type">The type of projactile that caused the damage</param>
    public void SpawnDamageVFX(Vector3 pos, int type)
    {
        // Sends the local unit's index as the origin, so the receiving client can decide whether
        // to mirror the position.
        ScenePhotonView.RPC("SpawnDamageVFXNetworked", PhotonTargets.All, pos, type, Singleton<Controller>.Instance.ControlledUnit.PlayerIndex);
    }

    /// <summary>
    /// Triggers the VFX for damaging on both client and enemy side.  It is reversed on the enemy client to complete the illusion that it originated from the damaging side
    /// </summary>
    /// <param name="pos">The position for functions if needed for networking RPC</param>
    /// <param name="type">The type of projactile that caused the damage</param>
    /// <param name="playerID">The player ID of the Photon client that was invoking the damage</param>
    [PunRPC]
    private void SpawnDamageVFXNetworked(Vector3 pos, int type, int playerID)
    {
        if (playerID != Singleton<Controller>.Instance.ControlledUnit.PlayerIndex && CurrentRoomState != RoomState.Singleplayer)
        {
            pos.z = -pos.z;
        }
        // Only a laser hit uses its own prefab. Every other type, and None, uses the standard hit
        // effect, and unknown values spawn nothing.
        switch ((PowerUpType)type)
        {
            case PowerUpType.None:
                Instantiate(DamageDealthVFX, pos, DamageDealthVFX.rotation);
                break;
            case PowerUpType.PowerShot:
                Instantiate(DamageDealthVFX, pos, DamageDealthVFX.rotation);
                break;
            case PowerUpType.Shield:
                Instantiate(DamageDealthVFX, pos, DamageDealthVFX.rotation);
                break;
            case PowerUpType.TripleShot:
                Instantiate(DamageDealthVFX, pos, DamageDealthVFX.rotation);
                break;
            case PowerUpType.Laser:
                Instantiate(LaserDamageVFX, pos, LaserDamageVFX.rotation);
                break;
            case PowerUpType.All:
                Instantiate(DamageDealthVFX, pos, DamageDealthVFX.rotation);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Triggers a RPC for an instance of the GroundRevealer script to reveal the ground tiles around it
    /// </summary>
    /// <param name="pos">The position to look for the GroundRevealer instance in</param>
    public void EnableRevealers(Vector3 pos)
    {
        // The position is tried on the local ground first. The enemy ground is tried only if the
        // local ground returns false.
        if (!SelfGround.RevealStuff(pos))
        {
            EnemyGround.RevealStuff(pos);
        }
    }

    /// <summary>
    /// Adds the player to the accept rematch pool of the postgame Result screen and send a PunRPC for the other client to be informed of that
    /// </summary>
    public void RematchPressed()
    {
        // Sends the Photon player ID. NetworkRematchAccepted compares it with the local unit's
        // PlayerIndex, which CreatePlayerUnit sets to that same ID.
        ScenePhotonView.RPC("NetworkRematchAccepted", PhotonTargets.All, PhotonNetwork.player.ID);
        System.Collections.Generic.Dictionary<string, object> _matchmakingEvent = new System.Collections.Generic.Dictionary<string, object>();
        // Time already elapsed on the bot countdown. For example, a 10 s delay with 4 s left
        // reports 6.
        _matchmakingEvent.Add(MatchmakingEvent.PlayerRematch.ToString(), BotMatchDelay - CurrentBotCountdown);
        Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Matchmaking, _matchmakingEvent);
    }

    /// <summary>
    /// PunRPC for when a player accepts a rematch in the Postgame Result screen
    /// </summary>
    /// <param name="playerID">The player ID of the Photon client that accepted the rematch</param>
    [PunRPC]
    public void NetworkRematchAccepted(int playerID)
    {
        if (playerID == Singleton<Controller>.Instance.ControlledUnit.PlayerIndex)
        {
            SelfRematch = true;
        }
        else
        {
            OtherRematch = true;
            // The opponent asked first: show the request and the opponent's message 2.
            if (!SelfRematch)
            {
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.REMATCH_RECIEVED);
                PostGameMessageNetworked(2);
            }
        }

        // The match restarts only when both flags are set on the same client. A single-player room
        // gets no second RPC, so the bot is asked to respond instead.
        if (SelfRematch && OtherRematch)
        {
            InitiateMatch();
        }
        else
        {
            if (CurrentRoomState == RoomState.Singleplayer)
            {
                Singleton<AIController>.Instance.IssueRematch();
            }
        }
    }

    /// <summary>
    /// Triggers the event to quit the match and give up rematch options.  This ends back to the main menu
    /// </summary>
    public void QuitPressed()
    {
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.POSTGAME_EXIT);
        // AllViaServer runs the call on the sender too, but only after the server echoes it back.
        // The sender therefore leaves through NetworkRematchDeclined like everyone else. -1 is
        // sent when there is no live local unit.
        ScenePhotonView.RPC("NetworkRematchDeclined", PhotonTargets.AllViaServer, Singleton<Controller>.Instance.ControlledUnit ? Singleton<Controller>.Instance.ControlledUnit.PlayerIndex : -1);

        System.Collections.Generic.Dictionary<string, object> _matchmakingEvent = new System.Collections.Generic.Dictionary<string, object>();
        _matchmakingEvent.Add(MatchmakingEvent.PlayerRematchCancel.ToString(), BotMatchDelay - CurrentBotCountdown);
        Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Matchmaking, _matchmakingEvent);
    }

    /// <summary>
    /// Sends the player back to the main menu, or informs them that the opponent has left
    /// </summary>
    [PunRPC]
    public void NetworkRematchDeclined(int playerID)
    {
        // The sender of the decline, or any client without a unit, goes to the menu at once. The
        // other client gets a delayed forced exit and a message.
        if (Singleton<Controller>.Instance.ControlledUnit == null || playerID == Singleton<Controller>.Instance.ControlledUnit.PlayerIndex)
        {
            Singleton<UIManager>.Instance.MoveTanks();
            Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.MAINMENU_ENTER);
            ResetGameScene();
        }
        else
        {
            // Update counts this down and then performs the exit. ResetGameScene clears the flag,
            // so the exit happens only once.
            ForcedMainMenuExit = true;
            CurrentOnOpponentLeftMainMenuTravelTime = OnOpponentLeftMainMenuTravelTime;
            if (SelfRematch)
            {
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.REMATCH_DECLINED);
            }
            else
            {
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.REMATCH_OPPONENT_LEFT);
                Singleton<UIManager>.Instance.PostGameResultText.text = "Opponent Left";
                PostGameMessageNetworked(3);
            }

        }
    }

    /// <summary>
    /// Resets the game scene back to what it was before any client has ever joined a room
    /// </summary>
    public void ResetGameScene()
    {
        Singleton<PlayfabManager>.Instance.SetOnlineStatus((int)PlayerStatus.InMenus);

        // State is cleared below without waiting for the leave to complete.
        PhotonNetwork.LeaveRoom();
        SelfInfo.TypeOfAttachment = StatAttachments.None;
        EnemyInfo.TypeOfAttachment = StatAttachments.None;

        Singleton<AudioManager>.Instance.PlayBGM(BGMType.Menu);

        SelfGround.DestroyGrid();
        EnemyGround.DestroyGrid();
        // Checked before CurrentRoomState is set to None a few lines down. Moving the reset above
        // this check would skip the bot request cleanup.
        if (CurrentRoomState == RoomState.Singleplayer)
        {
            Singleton<AIController>.Instance.ResetAllRequests();
        }
        Singleton<Controller>.Instance.DestroyUnits();
        Singleton<AIController>.Instance.DestroyUnits();
        CurrentRoomState = RoomState.None;
        GameHasInitialized = false;
        WaitingForBot = false;
        OtherRematch = false;
        SelfRematch = false;
        EnemyLost = false;
        EnemyLeft = false;
        OtherGameStarted = false;
        EnemyGameOver = false;
        SelfLost = false;
        SelfGameOver = false;
        CountdownStarted = false;
        AutoStartBotGame = false;
        ForcedMainMenuExit = false;
        // Ends the session score shown on the post-game panels.
        GamesWon = 0;
        GamesLost = 0;
        FingerImage.Stop();
        PowerUpText.RemoveTarget();
        CrowdParticles.Stop();
        // The session gem total is handed over before being zeroed, so this order must stay.
        Singleton<UnityAdsHandler>.Instance.SetupPostGameAdData(TotalNumberOfGemsEarnedInSession);
        TotalNumberOfGemsEarnedInSession = 0;
    }

    /// <summary>
    /// Triggers an RPC for the Unit instances to activate an event when a projectile is blocked by an enemy's shield
    /// </summary>
    /// <param name="pos">The position for functions if needed for networking RPC</param>
    /// <param name="playerID">The player ID of the Photon client that was invoking the shield</param>
    public void ShowShieldBlockedFX(Vector3 pos, int playerID)
    {
        ScenePhotonView.RPC("ShowShieldBlockedFXNetworked", PhotonTargets.All, pos, playerID);
    }

    /// <summary>
    /// PunRPC to activate an event when a projectile is blocked by an enemy's shield
    /// </summary>
    /// <param name="pos">The position for functions if needed for networking RPC</param>
    /// <param name="playerID">The player ID of the Photon client that was invoking the shield</param>
    [PunRPC]
    private void ShowShieldBlockedFXNetworked(Vector3 pos, int playerID)
    {
        if (playerID != Singleton<Controller>.Instance.ControlledUnit.PlayerIndex && CurrentRoomState != RoomState.Singleplayer)
        {
            pos.z = -pos.z;
        }
        Instantiate(BlockedVFX, pos, BlockedVFX.rotation);
        Singleton<AudioManager>.Instance.PlayClip(SFXType.ShieldBlock);

        if (playerID == Singleton<Controller>.Instance.ControlledUnit.PlayerIndex)
        {
            Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.INGAME_POW_SELF_SHIELD_USED);
        }
        else
        {
            Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.INGAME_POW_ENEMY_UNKNOWN_USED);
        }
    }

    /// <summary>
    /// Triggers an event for the local player to check if the enemy officially started the game
    /// </summary>
    public void SendGameStarted()
    {
        // The flag is set before the RPC on purpose. PUN runs an RPC sent to All on this client
        // immediately. In a single-player room StartGameNetworked can therefore reach StartGame,
        // which clears this flag, before the RPC call returns. Setting the flag afterwards would
        // undo that clear, and the wait would expire into OppponentLeftGame.
        IsWaitingForOpponent = true;
        // Every client, including this one, receives the local Photon player ID.
        // StartGameNetworked only starts the match once it has seen both its own ID and the other
        // client's.
        ScenePhotonView.RPC("StartGameNetworked", PhotonTargets.All, PhotonNetwork.player.ID);
        // Gives the other client WaitingForOpponentTime seconds to send its own
        // StartGameNetworked. If it does not arrive in time, Update treats the opponent as gone.
        CurrentOpponentTimeLeft = WaitingForOpponentTime;
    }

    /// <summary>
    /// Determins whether the game has officially started because both the local player and the enemy player have said so
    /// </summary>
    /// <param name="playerID">The player ID of the Photon client that let them know they are ready</param>
    [PunRPC]
    private void StartGameNetworked(int playerID)
    {
        // Any ID other than the local player's counts as the opponent's readiness.
        if (playerID != PhotonNetwork.player.ID)
        {
            OtherGameStarted = true;
        }
        else
        {
            // A single-player room has no second client to report readiness, so the local report
            // stands in for both sides.
            if (CurrentRoomState == RoomState.Singleplayer)
            {
                OtherGameStarted = true;
            }
            HasGameStarted = true;
        }
        // StartGame runs once per client, on whichever report arrives second.
        if (HasGameStarted && OtherGameStarted)
        {
            StartGame();
        }
    }

    /// <summary>
    /// The initial event to start the game when all conditions in StartGameNetworked are met
    /// </summary>
    private void StartGame()
    {
        Singleton<PlayfabManager>.Instance.SetOnlineStatus((int)PlayerStatus.InGame);
        IsWaitingForOpponent = false;
        GroundLines.SwitchState(true);
        CyanRim.PowerUpRim();
        OrangeRim.PowerUpRim();
        CameraFlashes.Play(true);
        // Units and grids are created only for the first match in a room. Rematches reuse the
        // existing units and respawn them below.
        if (!GameHasInitialized)
        {
            GameHasInitialized = true;

            if (Singleton<FTUEManager>.Instance.CurrentFTUEState == FTUEState.Finished)
            {
                SelfGround.CreateRevealerGrid(true);
                EnemyGround.CreateRevealerGrid(true);
                Singleton<Controller>.Instance.ControlledUnit = CreatePlayerUnit(PhotonNetwork.player.ID, SelfInfo.Style, SelfInfo.SelectedSkin);
                if (CurrentRoomState == RoomState.Singleplayer)
                {
                    Singleton<AIController>.Instance.LinkUnit(CreateBotUnit(Vector3.zero));
                }
                Singleton<AIController>.Instance.ResumeBotActions();
            }
            else
            {
                SelfGround.CreateRevealerGrid(false);
                EnemyGround.CreateRevealerGrid(false);
                Singleton<Controller>.Instance.ControlledUnit = CreateTutorialPlayerUnit(PhotonNetwork.player.ID);
                Singleton<AIController>.Instance.LinkUnit(CreateTutorialBotUnit());
                
                Singleton<FTUEManager>.Instance.ChangeFightState(TutorialFightState.Movement);

            }
            // Applies the attachment saved in ChosenAttachment, which survives a room leave before
            // the match starts.
            Singleton<Controller>.Instance.ControlledUnit.ChooseAttachment((int)ChosenAttachment);
            Singleton<Controller>.Instance.ControlledUnit.GroundObject = Singleton<Controller>.Instance.SelfGround.GetComponent<Ground>();
        }
        else
        {
            // On a rematch the ground is hidden again and each existing unit is moved to a fresh
            // random spot on its own side.
            SelfGround.UnRevealAllNormal();
            EnemyGround.UnRevealAllNormal();
            if (Singleton<Controller>.Instance.ControlledUnit)
            {
                Singleton<Controller>.Instance.ControlledUnit.transform.position = SelfGround.RandomPos();
                Singleton<Controller>.Instance.ControlledUnit.Spawn();
            }
            if (CurrentRoomState == RoomState.Singleplayer && Singleton<AIController>.Instance.ControlledUnit)
            {
                Singleton<AIController>.Instance.ControlledUnit.transform.position = EnemyGround.RandomPos();
                Singleton<AIController>.Instance.ControlledUnit.Spawn();
                Singleton<AIController>.Instance.ResumeBotActions();
            }
        }
        // Only the client with Photon player ID 1 runs the power-up timer, so exactly one client
        // spawns power-ups. None spawn during the tutorial.
        if (PhotonNetwork.player.ID == 1 && Singleton<FTUEManager>.Instance.CurrentFTUEState == FTUEState.Finished)
        {
            StartPowerUpSpawn();
        }

        // This runs on both paths, so a local unit must exist by this point.
        Singleton<Controller>.Instance.ControlledUnit.HealthMod.UpdateHealth();

        Singleton<AudioManager>.Instance.SwitchAmbientSource(true);
    }

    /// <summary>
    /// Triggers the Power Up object to start timer to spawn
    /// </summary>
    /// <param name="instantSpawn"></param>
    public void StartPowerUpSpawn(bool instantSpawn = false)
    {
        // Every start resets the schedule to the initial wait, throwing away any reductions from
        // earlier spawns.
        PowerUpSpawnTimer = InitialPowerUpSpawnTimer;
        if (instantSpawn)
        {
            // Puts the pre-spawn event 0.5 s away, with the spawn PrePowerUpEventTime after that.
            // For example, with a 3 s pre-event time the platforms rise at 0.5 s and the power-up
            // appears at 3.5 s.
            CurrentPowerUpSpawnTimer = PrePowerUpEventTime + 0.5f;
        }
        else
        {
            CurrentPowerUpSpawnTimer = PowerUpSpawnTimer;
        }
        // The platform event fires PrePowerUpEventTime before the spawn. If the spawn wait is not
        // longer than that, this value is zero or negative and Update skips the platform event for
        // that cycle.
        CurrentPrePowerUpEventTimer = CurrentPowerUpSpawnTimer - PrePowerUpEventTime;
        IsSpawningPowerUp = true;
    }

    /// <summary>
    /// Stops the Power Up's spawning
    /// </summary>
    public void StopPowerUpSpawn()
    {
        CurrentPowerUpSpawnTimer = 0;
        CurrentPrePowerUpEventTimer = 0;
        if (PowerUpObject)
        {
            PowerUpObject.GetComponent<PowerUp>().DestroyPowerUp();
        }
        IsSpawningPowerUp = false;
        BringPowerUpPlatformsDown();
    }

    /// <summary>
    /// Create's a new Power Up object by instantiating a PowerUp prefab over the network
    /// </summary>
    /// <param name="forcedPosition">The index for the position array for the PowerUp to be at, if there is one forced</param>
    public void CreatePowerUp(int forcedPosition = -1)
    {
        // Created through PhotonNetwork.Instantiate so that the other client gets the same
        // power-up. Only the client running the spawn timer calls this.
        PowerUpObject = PhotonNetwork.Instantiate("PowerUp", Vector3.zero, Quaternion.identity, 0).transform;
        // Range(0, 100) yields 0 to 99. Modulo 3 maps these to 0, 1 and 2 with counts of 34, 33
        // and 33, so slot 0 is very slightly favoured. PowerUpSpawnPositions needs at least three
        // entries.
        int randomPosition = UnityEngine.Random.Range(0, 100);

        randomPosition %= 3;

        // A forced index replaces the random one and is not checked against the list size.
        if (forcedPosition != -1)
        {
            randomPosition = forcedPosition;
        }
        PowerUpObject.GetComponent<PowerUp>().SpawnPowerUp(PowerUpSpawnPositions[randomPosition].position, randomPosition);

        // Each spawn shortens the next wait down to the floor. For example, with an initial 20 s,
        // a reduction of 2 s and a minimum of 10 s, the waits run 20, 18, 16, 14, 12, 10, 10 and
        // so on.
        PowerUpSpawnTimer -= PowerUpSpawnTimerReduction;
        if (PowerUpSpawnTimer < MinimumPowerUpSpawnTimer)
        {
            PowerUpSpawnTimer = MinimumPowerUpSpawnTimer;
        }
        // The next countdown is primed now but only runs once PowerUpDestroyed sets
        // IsSpawningPowerUp again. So the timer counts only while no power-up is on the field.
        CurrentPowerUpSpawnTimer = PowerUpSpawnTimer;
        CurrentPrePowerUpEventTimer = CurrentPowerUpSpawnTimer - PrePowerUpEventTime;

        // Sent to all clients so that both keep the same count for the gameplay analytics event.
        ScenePhotonView.RPC("IncrementPowerUpSpawns", PhotonTargets.All);

        IsSpawningPowerUp = false;
    }

    [PunRPC]
    private void IncrementPowerUpSpawns()
    {
        // Runs on every client, so the count matches on both sides.
        NumberOfPowerUpsSpawned++;
    }

    /// <summary>
    /// Clears the Power Up reference and resumes the Power Up spawn timer
    /// </summary>
    public void PowerUpDestroyed()
    {
        // Called when the current power-up is gone. The countdown resumes from the value
        // CreatePowerUp already primed.
        PowerUpObject = null;
        IsSpawningPowerUp = true;
    }

    /// <summary>
    /// Starts the singleplayer game mode for use in the Photon Room
    /// </summary>
    /// <param name="chooseRandom">Whether to generate a random bot.  Set to False if the Bot has already been chosen</param>
    public void StartSinglePlayer(bool chooseRandom)
    {
        // Converts the room the player is already in, typically an open room whose bot countdown
        // ran out, into a closed, hidden one-player room.
        CurrentRoomState = RoomState.Singleplayer;
        PhotonNetwork.room.open = false;
        PhotonNetwork.room.visible = false;
        PhotonNetwork.room.maxPlayers = 1;
        if (chooseRandom)
        {
            Singleton<AIController>.Instance.ChooseRandomBot();
        }
        // The bot is shown with skin index -1.
        SetEnemyData(Singleton<AIController>.Instance.CurrentBot.BotName, Singleton<AIController>.Instance.Style, -1, Singleton<AIController>.Instance.CurrentBotData.NumberOfUpgrades, Singleton<AIController>.Instance.CurrentBot.PlayFabID);
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.MATCHMAKING_OPPONENTFOUND);
        Singleton<TankManager>.Instance.PrepareOpponentMatchmakingPanel();
        ShowAttachments();
    }

    /// <summary>
    /// Start the match after the countdown is finished.  Also, closes the room if it is a multiplayer and the client is the master
    /// </summary>
    public void InitiateMatch()
    {
        // Only the master client may close the room, which keeps a third player out once the match
        // is under way.
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.room.open = false;
        }
        Singleton<UIManager>.Instance.ShowCountdown();
        CurrentGameState = GameState.InGame;
        CountdownStarted = true;
        CurrentCountdown = CountdownTime;
        Singleton<CalculateFPS>.Instance.StartRecordingFPS();
        // Also hides the post-game screen when this is reached through a rematch.
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.POSTGAME_EXIT);
        // Clears last match's result and rematch flags so that the next GameOverNetworked pair
        // starts from a clean state.
        OtherRematch = false;
        SelfRematch = false;
        EnemyLost = false;
        EnemyGameOver = false;
        SelfLost = false;
        SelfGameOver = false;
    }

    /// <summary>
    /// Starts the countdown for attachment picking
    /// </summary>
    public void StartAttachmentChoosingCountdown()
    {
        AttachmentSelectionStarted = true;
        CurrentAttachmentTime = AttachmentSelectionTime;
    }

    /// <summary>
    /// Triggers the UI system to start the visual elements of attachment picking and confirm that a match has been found
    /// </summary>
    public void ShowAttachments()
    {
        // Finding an opponent by any route ends the bot countdown.
        WaitingForBot = false;
        Singleton<UIManager>.Instance.StartOnMatchMakingEnd();
        System.Collections.Generic.Dictionary<string, object> _matchmakingEvent = new System.Collections.Generic.Dictionary<string, object>();
        // The elapsed bot-countdown time doubles as the time taken to find an opponent. If the
        // countdown ran out, CurrentBotCountdown is 0 and the full BotMatchDelay is reported.
        _matchmakingEvent.Add(MatchmakingEvent.FindOpponentTime.ToString(), BotMatchDelay - CurrentBotCountdown);
        Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Matchmaking, _matchmakingEvent);
    }

    /// <summary>
    /// Cancels any match or invite on MatchMaking screen
    /// </summary>
    public void CancelMatchMaking()
    {
        // In a friend room the pending invitation is withdrawn. Other cancellations report how
        // long the player waited, using the elapsed bot-countdown time.
        if (CurrentRoomState == RoomState.Multiplayer)
        {
            //Send cancel packet to the playfab
            Singleton<PlayfabManager>.Instance.Messages.CancelMatchInvitation(CustomGameFriendName, CustomGameRoomID);
        }
        else
        {
            System.Collections.Generic.Dictionary<string, object> _matchmakingEvent = new System.Collections.Generic.Dictionary<string, object>();
            _matchmakingEvent.Add(MatchmakingEvent.FindOpponentCancelTime.ToString(), BotMatchDelay - CurrentBotCountdown);
            Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Matchmaking, _matchmakingEvent);
        }
        ResetGameScene();
    }

    /// <summary>
    /// Delays the game over until the last projectile is destroyed
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitForFinalProjectileToFinish()
    {
        WaitingForEndGame = true;
        // Waits until the local unit's last projectile is gone, then the bot's in single player,
        // before declaring game over. Hits still in flight can land first this way.
        while (Singleton<Controller>.Instance.ControlledUnit.ShootingMod.LastProjectile != null)
        {
            yield return null;
        }
        if (CurrentRoomState == RoomState.Singleplayer)
        {
            while (Singleton<AIController>.Instance.ControlledUnit.ShootingMod.LastProjectile != null)
            {
                yield return null;
            }
            // In single player this client reports game over for both sides. In multiplayer each
            // client reports only for its own unit.
            SetGameOver(Singleton<AIController>.Instance.ControlledUnit.PlayerIndex);
        }
        WaitingForEndGame = false;
        SetGameOver(Singleton<Controller>.Instance.ControlledUnit.PlayerIndex);
    }

    /// <summary>
    /// Handles the sending of the post-game message to the Post-Game Result Screen
    /// </summary>
    /// <param name="type">The enum type of message to send.  It is a number that represents their current index in the loaded message pool</param>
    public void SendPostGameMessage(int type)
    {
        for (int i = 0; i < PostGameMessages.Count; i++)
        {
            // Every entry whose Type matches is written in turn, so with duplicates the last match
            // wins. With no match, the previous text stays.
            if (type == (int)PostGameMessages[i].Type)
            {
                Singleton<UIManager>.Instance.PostGameSelfInfo.MessageText.text = PostGameMessages[i].Message;
            }
        }
        
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.POSTGAME_SELF_MESSAGE_ENTER);
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.POSTGAME_SELF_MESSAGE_EXIT);

        // OthersBuffered stores the call in the room, so a client that joins later still receives
        // it. The sender has already shown its own message above.
        ScenePhotonView.RPC("PostGameMessageNetworked", PhotonTargets.OthersBuffered, type);
    }

    /// <summary>
    /// PunRPC of the SendPostGameMessage function.  The PunRPC self triggers a new function
    /// </summary>
    /// <param name="postGameMessageType">The index of the message to send based on the index of the loaded PostGameMessages list</param>
    [PunRPC]
    public void PostGameMessageNetworked(int postGameMessageType)
    {
        // The receiver matches the incoming number against the list position. SendPostGameMessage
        // matches the same number against each entry's Type. Both sides show the same text only
        // while element i of PostGameMessages has Type i.
        for (int i = 0; i < PostGameMessages.Count; i++)
        {
            if (postGameMessageType == i)
            {
                Singleton<UIManager>.Instance.PostGameOpponentInfo.MessageText.text = PostGameMessages[i].Message;
            }
        }
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.POSTGAME_OPPONENT_MESSAGE_ENTER);
    }

}
