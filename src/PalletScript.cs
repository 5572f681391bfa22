using UnityEngine;
using System.Collections;

public class PalletScript : MonoBehaviour {
	private bool isElevating;
	
	// Rises 0.1 a frame, as the goat standing on it does.
	void Update() {
		if (isElevating) {
			transform.position = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);
		}
	}
	
	public void Elevate() {
		isElevating = true;
	}
	
	public void StopElevate() {
		isElevating = false;
	}
}
