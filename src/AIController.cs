/*
 * Drives the computer opponent. A Choose method sets the bot profile, tank style and timing data;
 * LinkUnit then starts two self-rescheduling Invoke loops that walk the bot's unit across random
 * cells and fire at the player, and TakeEvasiveAction interrupts the walk to dodge. Update
 * separately runs countdowns that answer match and rematch requests, decide on offering a rematch,
 * send a post-game message or leave. Each of these is settled by a percentage roll and reported to
 * GameManager. ResetAllRequests clears every countdown, so every decision except the post-game
 * message cancels the rest when it fires.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

public class AIController : Singleton<AIController> {
    public bool StopBot;
    public ControlModule ControlledUnit;
    [SerializeField] public Bot CurrentBot;
    [SerializeField] public Bot TutorialBot;

    /// <summary>
    /// Ranges in seconds, drawn with Get. ResponseTime delays replies, dodge recovery and the
    /// post-game message; the other two time the rematch offer and the leave-room timeout.
    /// </summary>
    public MinMaxFloat ResponseTime;
    public MinMaxFloat PostGameMatchRequestTime;
    public MinMaxFloat PostGameTimeoutTime;

    float CurrentTimeoutTime;
    float CurrentPostGameMessageTime;


    public BotChance NormalBotData;
    public BotChance TutorialBotData;
    public AnimationCurve DifficultyCurve;
    public BotChance CurrentBotData;

    public BotList Bots;
    public TanksStyle Style;
    public int BotIndex;


    /// <summary>
    /// These three states share BotResponseTimer, which each Issue or Consider call overwrites.
    /// </summary>
    bool HasReceivedMatchRequest;
    bool HasReceivedRematchRequest;

    bool IsConsideringSendingRematchRequest;

    float BotResponseTimer;


    /// <summary>
    /// Percentages compared against a 0–100 roll; CurrentRematchAcceptChance restarts at the
    /// default with each chosen bot.
    /// </summary>
    public float DefaultAcceptRematchRequestChance;
    public float CurrentRematchAcceptChance;
    public float DifferencePerMatch;

    public float SendRematchRequestChance;
    public float AcceptMatchRequestChance;
    public float PostGameWellPlayedChance;

    void Update() {
        // A pending rematch request takes priority, and the early return freezes every other
        // countdown until it is answered.
        if (HasReceivedRematchRequest) {
            BotResponseTimer -= Time.deltaTime;
            if (BotResponseTimer <= 0) {
                RespondToRematchRequest();
            }
            return;
        }

        if (HasReceivedMatchRequest) {
            BotResponseTimer -= Time.deltaTime;
            if (BotResponseTimer <= 0) {
                RespondToMatchRequest();
            }
        }

        if (IsConsideringSendingRematchRequest) {
            BotResponseTimer -= Time.deltaTime;
            if (BotResponseTimer <= 0) {
                FinishConsideringRematchRequest();
            }
        }

        if (CurrentTimeoutTime > 0) {
            CurrentTimeoutTime -= Time.deltaTime;
            if (CurrentTimeoutTime <= 0) {
                LeaveRoom();
            }
        }

        if (CurrentPostGameMessageTime > 0) {
            CurrentPostGameMessageTime -= Time.deltaTime;
            if (CurrentPostGameMessageTime <= 0) {
                FinishConsideringSendingPostGameMessage();
            }
        }
    }

    public void ChooseSpecificBot(string botName) {
        // The name must match a bot, or FindIndex gives -1 and the indexer throws.
        BotIndex = Bots.BotData.FindIndex(item => item.BotName == botName);
        Style = (TanksStyle)UnityEngine.Random.Range(0, 4);
        CurrentBot = Bots.BotData[BotIndex];
        CurrentBotData = NormalBotData.ProcessMultipliers();
        CurrentRematchAcceptChance = DefaultAcceptRematchRequestChance;
    }

    public void ChooseTutorialBot() {
        Style = TanksStyle.Uno;
        CurrentBot = TutorialBot;
        CurrentBotData = TutorialBotData.ProcessMultipliers();
        CurrentRematchAcceptChance = DefaultAcceptRematchRequestChance;
    }

    public void ChooseRandomBot() {
        // The integer Random.Range excludes its upper bound, keeping the index in range; an empty
        // list yields 0 and the indexer throws.
        BotIndex = UnityEngine.Random.Range(0, Bots.BotData.Count);
        Style = (TanksStyle)UnityEngine.Random.Range(0, 4);
        CurrentBot = Bots.BotData[BotIndex];
        CurrentBotData = NormalBotData.ProcessMultipliers();
        CurrentRematchAcceptChance = DefaultAcceptRematchRequestChance;
    }

    public void RemoveBot() {
        BotIndex = -1;
        CurrentBot = null;
        ControlledUnit = null;
    }

    /// <summary>
    /// Reads CurrentBotData, so choose the bot first for these delays to belong to it.
    /// </summary>
    public void LinkUnit(ControlModule cm) {
        ControlledUnit = cm;
        // Starts the two self-rescheduling loops, once the earlier match's are cancelled; each
        // delay is drawn from the bot's timing ranges.
        CancelInvoke();
        Invoke("MoveCommand", CurrentBotData.MovementTime.Get());
        Invoke("AttackCommand", CurrentBotData.ShootingTime.Get());
    }

    public void TakeEvasiveAction(bool forcedEvasive = false) {
        // forcedEvasive skips the StopBot check and the roll. Otherwise the 0–99 roll must not
        // exceed DodgeChance, so a chance of 30 dodges on 31 of 100 rolls.
        if (!forcedEvasive) {
            if (StopBot) { return; }
            if (CurrentBotData.DodgeChance < UnityEngine.Random.Range(0, 100)) {
                Debug.Log("Wont dodge");
                return;
            }
        }
        // Rescheduling the cancelled move after ResponseTime keeps the random walk from overriding
        // the dodge at once.
        CancelInvoke("MoveCommand");
        ControlledUnit.MovementMod.MoveTo(GameManager.Instance.EnemyGround.DodgePos(Controller.Instance.ControlledUnit.ShootingMod.ShootPos, ControlledUnit.transform.position), true);
        Invoke("MoveCommand", ResponseTime.Get());
    }

    void MoveCommand() {
        // Rescheduling before the guard keeps the loop alive while the bot is stopped or waiting,
        // so actions resume as soon as the guard passes.
        Invoke("MoveCommand", CurrentBotData.MovementTime.Get());
        if (!ControlledUnit || !ControlledUnit.HasSpawned || !GameManager.Instance.HasGameStarted || StopBot) { return; }
        int row = UnityEngine.Random.Range(0, GameManager.Instance.EnemyGround.GridPosition.GetLength(0));
        int column = UnityEngine.Random.Range(0, GameManager.Instance.EnemyGround.GridPosition.GetLength(1));
        ControlledUnit.MovementMod.MoveTo(GameManager.Instance.EnemyGround.GridPosition[row, column], true);
    }

    void AttackCommand() {
        Invoke("AttackCommand", CurrentBotData.ShootingTime.Get());
        if (!ControlledUnit || !ControlledUnit.HasSpawned || !GameManager.Instance.HasGameStarted || StopBot) { return; }
        Vector3 shootPos = Vector3.zero;
        bool normalShot = false;
        // Targets are tried in this order: the power-up if present and its roll passes; a random
        // player cell while the player's unit has never been visible; the predicted position on a
        // ShootChance roll; otherwise a neighbouring cell. Only the power-up shot is not normal.
        if (GameManager.Instance.PowerUpObject && UnityEngine.Random.Range(0, 100) <= CurrentBotData.PowerUpShoot) {
            shootPos = GameManager.Instance.PowerUpObject.position;
        }
        else if(!Controller.Instance.ControlledUnit.RenderMod.HasBeenVisibleOnce) {
            shootPos = GameManager.Instance.SelfGround.RandomPos();
            normalShot = true;
        }
        else if (UnityEngine.Random.Range(0, 100) <= CurrentBotData.ShootChance) {
            shootPos = Controller.Instance.ControlledUnit.MovementMod.ExpectedFuturePosition;
            normalShot = true;
        }
        else {
            List<Vector3> adjacentPositions = GameManager.Instance.SelfGround.GetAdjacentPos(Controller.Instance.ControlledUnit.transform.position, true);
            int index = UnityEngine.Random.Range(0, 100);
            // The modulo folds the roll into the list: with four neighbours, a roll of 57 gives
            // index 1. An empty list throws on the division by zero.
            index %= adjacentPositions.Count;
            shootPos = adjacentPositions[index];
            normalShot = true;
        }

        ControlledUnit.ShootingMod.StartCasting(shootPos, normalShot);

    }

    public void StopBotActions() {
        // Only flags the loops to skip their actions; their timers keep running.
        StopBot = true;
    }

    public void ResumeBotActions() {
        StopBot = false;
    }

    public void ResetAllRequests() {
        BotResponseTimer = 0;
        CurrentTimeoutTime = 0;
        CurrentPostGameMessageTime = 0;
        HasReceivedRematchRequest = false;
        IsConsideringSendingRematchRequest = false;
        HasReceivedMatchRequest = false;
    }


    public void IssueRematch() {
        BotResponseTimer = ResponseTime.Get();
        HasReceivedRematchRequest = true;
        // Zeroing the timeout keeps the bot from leaving on its own while this request waits.
        CurrentTimeoutTime = 0;
    }

    public void IssueMatch() {
        BotResponseTimer = ResponseTime.Get();
        HasReceivedMatchRequest = true;
    }

    public void ConsiderRematch() {
        // Whichever of the decision or the timeout fires first resets everything, cancelling the
        // other and any unsent post-game message.
        BotResponseTimer = PostGameMatchRequestTime.Get();
        CurrentTimeoutTime = PostGameTimeoutTime.Get();

        IsConsideringSendingRematchRequest = true;
        CurrentPostGameMessageTime = ResponseTime.Get();
    }


    void LeaveRoom() {
        GameManager.Instance.NetworkRematchDeclined(-1);
        ResetAllRequests();
    }

    void RespondToRematchRequest() {
        // Float Random.Range includes both ends, so a chance of 100 always accepts.
        if (CurrentRematchAcceptChance >= UnityEngine.Random.Range(0.0f, 100.0f)) {
            GameManager.Instance.NetworkRematchAccepted(-1);
        }
        else {
            GameManager.Instance.NetworkRematchDeclined(-1);
        }
        ResetAllRequests();
    }

    void RespondToMatchRequest() {
        if (AcceptMatchRequestChance >= UnityEngine.Random.Range(0.0f, 100.0f)) {
            GameManager.Instance.StartSinglePlayer(false);
        }
        else {
            UIManager.Instance.OnInviteDeclined();
        }
        ResetAllRequests();
    }


    void FinishConsideringRematchRequest() {
        if (SendRematchRequestChance >= UnityEngine.Random.Range(0.0f, 100.0f)) {
            GameManager.Instance.NetworkRematchAccepted(-1);
        }
        else {
            GameManager.Instance.NetworkRematchDeclined(-1);
        }
        ResetAllRequests();
    }

    void FinishConsideringSendingPostGameMessage() {
        if (PostGameWellPlayedChance >= UnityEngine.Random.Range(0.0f, 100.0f)) {
            GameManager.Instance.PostGameMessageNetworked(1);
        }
        // Clears only its own countdown, leaving a pending rematch decision and timeout running.
        CurrentPostGameMessageTime = 0;
    }

    public void DestroyUnits() {
        if (ControlledUnit && ControlledUnit.gameObject) {
            PhotonNetwork.Destroy(ControlledUnit.gameObject);
        }
    }


    public void ChangeRematchAcceptChance(bool hasWon) {
        if (hasWon) {
            CurrentRematchAcceptChance += DifferencePerMatch;
        }
        else {
            CurrentRematchAcceptChance -= DifferencePerMatch;
        }
        // With a default of 90 and a step of 15, a win gives 105, which is clamped to 100.
        CurrentRematchAcceptChance = Mathf.Clamp(CurrentRematchAcceptChance, 0, 100);
    }


    /// <summary>
    /// Playing Tutorial Stuff
    /// </summary>

    public void PerformTutorialDance() {
        StartCoroutine(TutorialBehaviour());
    }

    /// <summary>
    /// Yielding each started coroutine waits for it, so the four moves run one after another before
    /// the dismiss button appears.
    /// </summary>
    IEnumerator TutorialBehaviour() {
        yield return StartCoroutine(GoToHiddenTile());
        yield return StartCoroutine(GoToRevealedTile());
        yield return StartCoroutine(GoToHiddenTile());
        yield return StartCoroutine(GoToRevealedTile());
        FTUEManager.Instance.MessageDismissButton.gameObject.SetActive(true);
    }
    

    IEnumerator GoToHiddenTile() {
        yield return new WaitForSeconds(0.5f);
        Vector3 hiddenPos = GameManager.Instance.EnemyGround.GetHiddenPos();
        ControlledUnit.MovementMod.MoveTo(hiddenPos, true);
        // Polls once per frame until the move ends, so the next step starts only after arrival.
        while (ControlledUnit.MovementMod.IsMoving) {
            yield return null;
        }
    }

    IEnumerator GoToRevealedTile() {
        yield return new WaitForSeconds(0.5f);
        Vector3 revealedPos = GameManager.Instance.EnemyGround.GetRevealedPos();
        ControlledUnit.MovementMod.MoveTo(revealedPos, true);
        while (ControlledUnit.MovementMod.IsMoving) {
            yield return null;
        }
    }
}
