/*
 * Shows an on-screen stick where a finger starts dragging and converts the drag into one of
 * NumberOfDirections sectors. It passes each change of sector to the player's movement. Only the
 * finger that started the drag is followed, and when it ends, -1 is sent and the stick is hidden.
 */
using UnityEngine;

public class CustomJoystick : MonoBehaviour {

    
    public int NumberOfDirections;
    public int CurrentDirection;
    public float PerDirectionAngleChange;
    public float MaximumDistance;
    public RectTransform selfRect;
    public RectTransform ParentRect;
    public RectTransform CanvasRect;

    Vector2 StartPos;
    Vector2 CurrentPos;

    int FingerIndex = -1;

    void Start() {
        PerDirectionAngleChange = 360f / NumberOfDirections;
    }

    public void StartDrag(Vector2 startPos, int fingerIndex) {
        if (FingerIndex != -1) { return; }
        StartPos = GetCanvasPos(startPos);
        CurrentDirection = -1;
        FingerIndex = fingerIndex;
        ParentRect.gameObject.SetActive(true);
        selfRect.gameObject.SetActive(true);

        selfRect.anchoredPosition = StartPos;
        ParentRect.anchoredPosition = StartPos;
    }

    public void DuringDrag(Vector2 newPos, int fingerIndex) {
        if (FingerIndex != fingerIndex) { return; }

        CurrentPos = GetCanvasPos(newPos);

        Vector2 normalizedDir = (CurrentPos - StartPos).normalized;

        // Caps the knob at MaximumDistance from the start, along the drag direction.
        if ((CurrentPos - StartPos).magnitude > MaximumDistance) {
            CurrentPos = StartPos + normalizedDir * MaximumDistance;
        }

        // Vector2.Angle is unsigned, so drags above the start are mirrored into 180–360. With
        // eight directions of 45°, straight down gives sector 2 and straight up gives 270°, which
        // is sector 6.
        float perDirAngle = Vector2.Angle(Vector2.right, normalizedDir);
        if (CurrentPos.y > StartPos.y) {
            perDirAngle = 360 - perDirAngle;
        }

        int currDir = (int)(perDirAngle / PerDirectionAngleChange);
        selfRect.anchoredPosition = CurrentPos;
        if (CurrentDirection != currDir) {
            CurrentDirection = currDir;
            Controller.Instance.ControlledUnit.MovementMod.ChangeDirection(CurrentDirection);
        }
    }

    public void EndDrag(Vector2 lastPos, int fingerIndex) {
        if (FingerIndex != fingerIndex) { return; }
        CurrentDirection = -1;
        FingerIndex = -1;
        Controller.Instance.ControlledUnit.MovementMod.ChangeDirection(CurrentDirection);
        ParentRect.gameObject.SetActive(false);
        selfRect.gameObject.SetActive(false);
    }

    Vector2 GetCanvasPos(Vector2 screenPos) {
        // Maps positions in 0–1 viewport units to canvas units centred on zero: on a 1080-wide
        // canvas, x 0.25 becomes 270 − 540 = −270.
        return new Vector2((screenPos.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f), (screenPos.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f));
    }
}
