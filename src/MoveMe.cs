using UnityEngine;

public class MoveMe : MonoBehaviour {

	public Vector3 movementSpeed;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Translate works in local space, so the direction follows the object's rotation.
		transform.Translate(movementSpeed * Time.deltaTime);
	}
}
