using UnityEngine;
using System.Collections;

public class HumanScript : MonoBehaviour {
	public float explosionForce = 1000f;
	public float explosionRadius = 25f;
	
	// Sent by the goat's blast with the goat's position.
	void AddExplosionForce(Vector3 position) {
		rigidbody.AddExplosionForce(explosionForce, position, explosionRadius);
	}
}
