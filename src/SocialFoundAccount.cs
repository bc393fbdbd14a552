using UnityEngine;

/// <summary>
/// Shown when the platform id already has an account: load that account, or keep this one.
/// </summary>
public class SocialFoundAccount : MonoBehaviour
{
    /// <summary>
    /// Logs in through the platform id, which switches to the found account.
    /// </summary>
    public void OnLoadFoundAccountPressed()
    {
        gameObject.SetActive(false);
        Singleton<PlayfabManager>.Instance.Login.PlayFabLoginThroughAndroid();
    }

    /// <summary>
    /// Asks to confirm moving the platform id to this account.
    /// </summary>
    public void OnKeepThisAccountPressed()
    {
        gameObject.SetActive(false);
        Singleton<UIManager>.Instance.SocialOverWriteAccountPanel.gameObject.SetActive(true);
    }
}
