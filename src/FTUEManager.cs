using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The first-time user flow: the tutorial match against the tutorial bot, the name entry, the first tank purchase
/// and the first online game. The state is saved in PlayFab user data and only moves forward.
/// </summary>
public class FTUEManager : Singleton<FTUEManager>
{
    public FTUEState CurrentFTUEState;
    public TutorialFightState CurrentFightState;

    [Header("Tutorial Messages")]
    public Text MessageText;
    /// <summary>
    /// One message per TutorialFightState, in the enum's order.
    /// </summary>
    public string[] FightStateMessages;
    /// <summary>
    /// Shown by AIController once the bot has shown how it hides in the grass.
    /// </summary>
    public Button MessageDismissButton;

    /// <summary>
    /// Number of past games the win rate (and so the bots' difficulty) is taken from.
    /// </summary>
    [Header("Bots")]
    public int PlayerStreakLength = 10;

    bool IsMessageDismissed;

    #region FTUE States
    /// <summary>
    /// Called once loading is done: starts the tutorial match for a new player, otherwise opens the menu at the saved step.
    /// </summary>
    public void InitializeFTUE()
    {
        Singleton<PlayfabManager>.Instance.PlayerData.LoadPlayerStreak(PlayerStreakLength);

        if (CurrentFTUEState == FTUEState.Introduction)
        {
            Singleton<UIManager>.Instance.OnUIEvent(UIEventName.SPLASH_EXIT);
            ChangeFTUEState(FTUEState.FirstGame);
        }
        else
        {
            Singleton<UIManager>.Instance.OnMainMenuEnter();
            ShowFTUEStep();
        }
    }

    public void ChangeFTUEState(FTUEState newState)
    {
        // Leaving the tutorial match clears its arena
        if (CurrentFTUEState == FTUEState.FirstGame)
        {
            Singleton<GameManager>.Instance.ResetGameScene();
        }

        CurrentFTUEState = newState;
        Singleton<PlayfabManager>.Instance.PlayerData.UpdateSpecificUserData(PlayerDataType.CurrentFTUEState, ((int)newState).ToString());
        ShowFTUEStep();
    }

    void ShowFTUEStep()
    {
        switch (CurrentFTUEState)
        {
            case FTUEState.FirstGame:
                StartTutorialMatch();
                break;
            case FTUEState.EnterName:
                Singleton<UIManager>.Instance.OnUIEvent(UIEventName.ENTERNAMEPANEL_ENTER);
                break;
            case FTUEState.TankPurchase:
                Singleton<UIManager>.Instance.OnTankSelectionOpen();
                break;
        }
    }

    /// <summary>
    /// Called by GameManager.PlayGame: the first online game is a normal one.
    /// </summary>
    public void StartFirstOnlineGame()
    {
        ChangeFTUEState(FTUEState.Finished);
    }
    #endregion

    #region Tutorial Match
    void StartTutorialMatch()
    {
        Singleton<UIManager>.Instance.OnUIEvent(UIEventName.MATCHMAKING_ENTER);
        Singleton<TankManager>.Instance.PrepareSelfMatchmakingPanel();
        // Not finished, so the room gets the tutorial bot
        Singleton<GameManager>.Instance.CreateRoom(RoomState.Singleplayer);
    }

    /// <summary>
    /// Photon callback. GameManager ignores the room during the first game, so the tutorial bot is started here.
    /// </summary>
    void OnJoinedRoom()
    {
        if (CurrentFTUEState == FTUEState.FirstGame)
        {
            Singleton<GameManager>.Instance.StartSinglePlayer(false);
        }
    }

    /// <summary>
    /// Movement: the bot shows how it hides in the grass, then the player moves. PowerUp: the player shoots the power-up
    /// in the river. Finished: the player fights the bot, which can now be destroyed.
    /// </summary>
    public void ChangeFightState(TutorialFightState newState)
    {
        CurrentFightState = newState;
        Controller controller = Singleton<Controller>.Instance;
        AIController bot = Singleton<AIController>.Instance;
        controller.DisableShooting = newState != TutorialFightState.Finished;
        controller.DisablePowerUpShooting = newState == TutorialFightState.Movement;
        MessageText.text = FightStateMessages[(int)newState];

        switch (newState)
        {
            case TutorialFightState.Movement:
                IsMessageDismissed = false;
                MessageDismissButton.gameObject.SetActive(false);
                bot.StopBotActions();
                // Grass grows back on the enemy ground except on its first rows, so the bot has both hidden and revealed tiles
                Ground enemyGround = Singleton<GameManager>.Instance.EnemyGround;
                enemyGround.UnRevealAllTutorial();
                for (int x = 0; x < enemyGround.GridLength / 2; x++)
                {
                    for (int z = 0; z < enemyGround.GridLength; z++)
                    {
                        enemyGround.Grid[x, z].RevealThis(true);
                    }
                }
                bot.PerformTutorialDance();
                break;
            case TutorialFightState.PowerUp:
                Singleton<GameManager>.Instance.StartPowerUpSpawn(true);
                break;
            case TutorialFightState.Finished:
                bot.ControlledUnit.HealthMod.CantDie = false;
                bot.ResumeBotActions();
                break;
        }
    }

    /// <summary>
    /// MessageDismissButton's press.
    /// </summary>
    public void OnMessageDismissed()
    {
        IsMessageDismissed = true;
        MessageDismissButton.gameObject.SetActive(false);
        Singleton<UIManager>.Instance.OnUIEvent(UIEventName.FTUE_MESSAGE_EXIT);
    }

    void Update()
    {
        // The movement step ends with the player's first move after the message
        if (IsMessageDismissed && CurrentFightState == TutorialFightState.Movement && Singleton<Controller>.Instance.ControlledUnit.MovementMod.IsMoving)
        {
            ChangeFightState(TutorialFightState.PowerUp);
        }
    }

    /// <summary>
    /// The end of the tutorial match, which GameManager hands over to the tutorial post-game.
    /// </summary>
    public void ShowResult(bool won)
    {
        Singleton<GameManager>.Instance.HasGameStarted = false;
        Singleton<CalculateFPS>.Instance.StopRecording();
        Singleton<UIManager>.Instance.PostGameResultText.text = won ? "You won!" : "You lost!";
        Singleton<AudioManager>.Instance.PlayClip(won ? SFXType.Victory : SFXType.Defeat);
    }
    #endregion
}
