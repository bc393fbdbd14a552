using UnityEngine;

/// <summary>
/// A range to draw random values from.
/// </summary>
[System.Serializable]
public class MinMaxFloat
{
    public float Min;
    public float Max;

    public float Get()
    {
        return Random.Range(Min, Max);
    }
}
