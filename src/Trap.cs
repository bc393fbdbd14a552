/*
 * A networked trap whose RemoveTrap RPC destroys it through Photon, acting only on the owning
 * client's instance.
 */
using UnityEngine;
using DG.Tweening;

public class Trap : Photon.MonoBehaviour {

    public float TrapTime;

    [PunRPC]
    void RemoveTrap() {
        if (photonView.isMine) {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Unit")) {
            
        }
    }
}
