using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The text of one kind of local notification.
/// </summary>
[System.Serializable]
public class NotifData
{
    public CustomNotificationType Type;
    public string Title;
    public List<string> Bodies;

    /// <summary>
    /// One of the bodies at random, so repeated notifications vary.
    /// </summary>
    public string GetBody()
    {
        return Bodies[Random.Range(0, Bodies.Count)];
    }
}
