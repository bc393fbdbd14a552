using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings button that links the account to Google Play (Game Center on iOS).
/// </summary>
public class SocialLoginButton : MonoBehaviour
{
    public Button GameCenterButton;
    public Text GameCenterButtonText;

    /// <summary>
    /// Signs in to the platform, then links its id to the current account; a link refused because
    /// the id has an account of its own raises GAME_CENTER_FOUND_ACCOUNT_ENTER.
    /// </summary>
    public void OnPressed()
    {
        PlayFabAccountHandler login = Singleton<PlayfabManager>.Instance.Login;
        login.CurrentGCLoginType = PlayFabAccountHandler.GameCenterLoginType.Link;
        login.AuthenticateThroughSocial();
    }
}
