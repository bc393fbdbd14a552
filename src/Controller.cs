/*
 * Turns touch gestures into commands for the local player's unit. Start hooks presses, releases
 * and drags on the player's ground, presses on the enemy ground and presses on each river spawn. A
 * press on the player's own ground moves the unit at once and starts polling. Drags only update
 * LastQueuedScreenPosition, Update resends a move from it every PollDelay seconds, and a release
 * stops polling with one last move. Enemy-ground presses fire at the tapped cell and river presses
 * fire a power-up shot. Every handler waits until the unit has spawned and the game has started.
 */
using UnityEngine;
using TouchScript.Gestures;


public class Controller : Singleton<Controller> {

    public LayerMask GroundLayer;
    public ControlModule ControlledUnit;
    public ControlModule EnemyUnit;
    public CustomJoystick Joystick;

    /// <summary>
    /// Seconds between repeated move commands while a finger is held on the player's ground.
    /// </summary>
    public float PollDelay;
    float CurrentPollDelay;

    public bool StartPolling;

    public Vector2 LastQueuedScreenPosition;
    

    //Ground and River Object, set them in inspector here.
    public Transform SelfGround;
    public Transform EnemyGround;
    public Transform[] PowerUpSpawns;


    public bool DisableMovement;
    public bool DisableShooting;
    public bool DisablePowerUpShooting;




    void Start() {

        SelfGround.GetComponent<PressGesture>().Pressed += TappedOnSelfGround;
        SelfGround.GetComponent<ReleaseGesture>().Released += ReleasedOnSelfGround;

        // One handler serves all four drag events, including cancellation, because it only records
        // the latest screen position.
        SelfGround.GetComponent<TransformGesture>().TransformStarted += DraggedOnSelfGround;
        SelfGround.GetComponent<TransformGesture>().Transformed += DraggedOnSelfGround;
        SelfGround.GetComponent<TransformGesture>().TransformCompleted += DraggedOnSelfGround;
        SelfGround.GetComponent<TransformGesture>().Cancelled += DraggedOnSelfGround;
  

        EnemyGround.GetComponent<PressGesture>().Pressed += TappedOnEnemyGround;

        foreach (var item in PowerUpSpawns) {
            item.GetComponent<PressGesture>().Pressed += TappedOnRiver;
        }
    }

    void Awake() {
        Input.multiTouchEnabled = true;
    }

    void Update() {
        if (!ControlledUnit || !ControlledUnit.HasSpawned || !GameManager.Instance.HasGameStarted) { return; }

        if (StartPolling) {
            CurrentPollDelay += Time.deltaTime;
            // Polled moves pass isTapped false, unlike press and release. The counter restarts
            // from zero, dropping any overshoot past PollDelay.
            if (CurrentPollDelay > PollDelay) {
                SendMovementCommandOnly(LastQueuedScreenPosition, false);
                CurrentPollDelay = 0;
            }
        }
    }


    void SendMovementCommandOnly(Vector2 screenPos, bool isTapped) {
        if (DisableMovement) { return; }

        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        RaycastHit hit;

        // The mask narrows the raycast, and the layer and Ground checks then accept only the
        // player's own ground, so touches reaching the enemy side are ignored here.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, GroundLayer)) {
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Ground") && hit.collider.GetComponent<Ground>() == GameManager.Instance.SelfGround) {
                Vector3 posToMove = hit.point;
                // Pins the target to the unit's height before GetGridPos converts it to a grid
                // position.
                posToMove.y = ControlledUnit.transform.position.y;

                posToMove = GameManager.Instance.SelfGround.GetGridPos(posToMove);

                ControlledUnit.MovementMod.MoveTo(posToMove, isTapped);
                GameManager.Instance.SelfGroundFeedback.SetPos(posToMove);
            }
        }
    }

    void SendAttackCommandOnly(Vector2 screenPos) {
        if (DisableShooting) { return; }
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, GroundLayer)) {
            // Only hits on the enemy ground count; the snapped cell is shot as a normal shot and
            // marked with the opponent-ground feedback.
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Ground") && hit.collider.GetComponent<Ground>() == GameManager.Instance.EnemyGround) {
                Vector3 targetPos = hit.point;
                targetPos.y = ControlledUnit.transform.position.y;
                targetPos = GameManager.Instance.EnemyGround.GetGridPos(targetPos);
                ControlledUnit.ShootingMod.StartCasting(targetPos, true);
                GameManager.Instance.OpponentGroundFeedback.SetPos(targetPos);
            }
        }
    }


    void SendRiverCommandOnly(Vector2 screenPos) {
        if (DisablePowerUpShooting) { return; }
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, GroundLayer)) {
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("River")) {
                // Aims at the river object's own position rather than the touch point, and passes
                // false for normalShot, as the bot's power-up shot does.
                ControlledUnit.ShootingMod.StartCasting(hit.collider.transform.position, false);
            }
        }
    }

    public void DestroyUnits() {
        if (ControlledUnit && ControlledUnit.gameObject) {
            PhotonNetwork.Destroy(ControlledUnit.gameObject);
        }
    }


    public void TappedOnSelfGround(object sender, System.EventArgs e) {
        if (!ControlledUnit || !ControlledUnit.HasSpawned || !GameManager.Instance.HasGameStarted) { return; }

        var instance = sender as PressGesture;
        // Starts polling so a held finger keeps steering the unit, then sends an immediate move.
        StartPolling = true;
        LastQueuedScreenPosition = instance.ScreenPosition;
        CurrentPollDelay = 0;
        SendMovementCommandOnly(instance.ScreenPosition, true);
    }

    public void ReleasedOnSelfGround(object sender, System.EventArgs e) {
        if (!ControlledUnit || !ControlledUnit.HasSpawned || !GameManager.Instance.HasGameStarted) { return; }

        var instance = sender as ReleaseGesture;
        // Clears the queue and stops polling before one final move to where the finger lifted.
        LastQueuedScreenPosition = Vector2.zero;
        StartPolling = false;
        CurrentPollDelay = 0;
        SendMovementCommandOnly(instance.ScreenPosition, true);
    }

    public void DraggedOnSelfGround(object sender, System.EventArgs e) {
        if (!ControlledUnit || !ControlledUnit.HasSpawned || !GameManager.Instance.HasGameStarted) { return; }

        var instance = sender as TransformGesture;
        LastQueuedScreenPosition = instance.ScreenPosition;
    }

    public void TappedOnEnemyGround(object sender, System.EventArgs e) {
        if (!ControlledUnit || !ControlledUnit.HasSpawned || !GameManager.Instance.HasGameStarted) { return; }

        var instance = sender as PressGesture;
        SendAttackCommandOnly(instance.ScreenPosition);
    }

    public void TappedOnRiver(object sender, System.EventArgs e) {
        if (!ControlledUnit || !ControlledUnit.HasSpawned || !GameManager.Instance.HasGameStarted) { return; }

        var instance = sender as PressGesture;
        SendRiverCommandOnly(instance.ScreenPosition);
    }
}
