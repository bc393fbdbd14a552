using UnityEngine;

/// <summary>
/// Confirms moving the platform id from the found account to this one.
/// </summary>
public class SocialOverWriteAccount : MonoBehaviour
{
    public void OnOverwritePressed()
    {
        gameObject.SetActive(false);
        Singleton<PlayfabManager>.Instance.Login.PlayFabLinkToAndroid(true);
    }

    public void OnCancelPressed()
    {
        gameObject.SetActive(false);
    }
}
