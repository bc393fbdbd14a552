using UnityEngine;

public class PowerUp : Photon.MonoBehaviour
{
    //Every client modifies the prefab since every instantiate has their network system
    //We need an RPC to sync up between gameobjects across all clients
    public void SpawnPowerUp(Vector3 spawnPos,int spawnPositionIndex)
    {
        // AllBuffered lets players who join later also replay the spawn.
        photonView.RPC("NetworkedSpawnPowerUp", PhotonTargets.AllBuffered, spawnPos, spawnPositionIndex);
    }

    [PunRPC]
    void NetworkedSpawnPowerUp(Vector3 spawnPos, int spawnPositionIndex)
    {
        //Turn off the other platforms, play the particles, look at the player
        transform.position = spawnPos;
        // Faces each client's own camera, so the direction differs per client.
        transform.LookAt(Camera.main.transform);

        for (int i = 0; i < GameManager.Instance.PowerUpPlatforms.Count; i++)
        {
            if (i != spawnPositionIndex)
            {
                GameManager.Instance.PowerUpPlatforms[i].ExitAnimation.PlayInAnimation();
            }
        }

        //Spawn + point the text indicator to the powerup w/ animation
        AudioManager.Instance.PlayClip(SFXType.PowerupSpawn);
        if (FTUEManager.Instance.CurrentFTUEState != FTUEState.Finished)
        {
            //We need to poiint the player in the powerup direction when it spawns
            GameManager.Instance.PowerUpText.SetTarget(transform);
            // The pointer and hint text are shown only until the tutorial is finished.
            GameManager.Instance.FingerImage.Play(spawnPos);
        }
    }

    //Externally called - whenever you destroy the powerup
    public void DestroyPowerUp() {
        // Not buffered, unlike the spawn, so a player who joins later still receives the buffered
        // spawn.
        photonView.RPC("NetworkedDestroyPowerUp", PhotonTargets.All);
    }

    [PunRPC]
    void NetworkedDestroyPowerUp()
    {
        GameManager.Instance.BringPowerUpPlatformsDown();

        GameManager.Instance.PowerUpText.RemoveTarget();
        //Remove points to powerup direction
        GameManager.Instance.FingerImage.Stop();

        UIManager.Instance.OnUIEvent(UIEventName.FTUE_POWERUP_EXIT);
        if(FTUEManager.Instance.CurrentFightState == TutorialFightState.PowerUp)
        {
            FTUEManager.Instance.ChangeFightState(TutorialFightState.Finished);
        }
        // Only the owner tells GameManager and removes the networked object. Other clients only
        // update their own UI.
        if (photonView.isMine)
        {
            GameManager.Instance.PowerUpDestroyed();
            PhotonNetwork.Destroy(gameObject);
        }
    }
}
