using UnityEngine;

/// <summary>
/// Moves a unit in a straight line to a cell of its ground at the tank's speed.
/// </summary>
public class MovementMod : MonoBehaviour
{
    public bool IsMoving;
    public Vector3 ExpectedFuturePosition;           //The cell the unit is heading to, or standing on
    public int TapMovementPacketsSent;
    public int DragMovementPacketsSent;

    ControlModule CM;
    Vector3 Target;
    float Speed;

    void Awake()
    {
        CM = GetComponent<ControlModule>();
    }

    public void MoveTo(Vector3 pos, bool isTapped)
    {
        if (isTapped)
        {
            TapMovementPacketsSent++;
        }
        else
        {
            DragMovementPacketsSent++;
        }
        ExpectedFuturePosition = pos;
        CM.photonView.RPC("NetworkedMoveTo", PhotonTargets.All, pos, CM.Speed);
    }

    [PunRPC]
    void NetworkedMoveTo(Vector3 pos, float speed)
    {
        //The other client sees the board mirrored
        if (!CM.photonView.isMine)
        {
            pos.z = -pos.z;
        }
        //The unit keeps its own height under the tiles
        pos.y = transform.position.y;
        Target = pos;
        Speed = speed;
        IsMoving = true;
    }

    /// <summary>
    /// The joystick's sector, counted clockwise from screen right: heads for the edge cell that way; -1 stops on the nearest cell.
    /// </summary>
    public void ChangeDirection(int direction)
    {
        Vector3 pos = transform.position;
        if (direction != -1)
        {
            pos += Quaternion.Euler(0, direction * 360f / Singleton<Controller>.Instance.Joystick.NumberOfDirections, 0) * Vector3.right * 100f;
        }
        MoveTo(CM.GroundObject.GetGridPos(CM.GroundObject.StayInsideBounds(pos)), false);
    }

    /// <summary>
    /// Stands still where the unit is.
    /// </summary>
    public void Stop()
    {
        Target = transform.position;
        IsMoving = false;
        ExpectedFuturePosition = CM.GroundObject.GetGridPos(transform.position);
    }

    void Update()
    {
        if (!IsMoving)
        {
            return;
        }
        transform.position = Vector3.MoveTowards(transform.position, Target, Speed * Time.deltaTime);
        IsMoving = transform.position != Target;
    }
}
