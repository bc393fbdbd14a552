using UnityEngine;

/// <summary>
/// Base of the managers. Instance finds the scene's T on first use and again once it is destroyed,
/// so it works whichever Awake runs first and needs no base Awake.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<T>();
            return instance;
        }
    }
}
