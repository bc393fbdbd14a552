/*
 * Samples the frame rate every frame between StartRecordingFPS and StopRecording, keeping the
 * lowest, highest and running average in public fields.
 */
using UnityEngine;

/// <summary>
/// Records the frame rate during a match for the game performance event.
/// </summary>
public class CalculateFPS : Singleton<CalculateFPS>
{
    public float LowestFPS;
    public float HighestFPS;
    public float AverageFPS;

    bool IsRecording;
    int FramesRecorded;
    float TotalFPS;

    public void StartRecordingFPS()
    {
        IsRecording = true;
        FramesRecorded = 0;
        TotalFPS = 0;
        LowestFPS = 0;
        HighestFPS = 0;
        AverageFPS = 0;
    }

    public void StopRecording()
    {
        IsRecording = false;
    }

    void Update()
    {
        if (!IsRecording)
        {
            return;
        }
        // A 0.02 s frame gives 50.
        float fps = 1f / Time.deltaTime;
        // The first frame seeds the minimum, since the reset value of 0 would otherwise always
        // stay lowest.
        LowestFPS = FramesRecorded == 0 ? fps : Mathf.Min(LowestFPS, fps);
        HighestFPS = Mathf.Max(HighestFPS, fps);
        FramesRecorded++;
        TotalFPS += fps;
        AverageFPS = TotalFPS / FramesRecorded;
    }
}
