/*
 * Destroys its own GameObject once delay seconds have passed after Start.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfter : MonoBehaviour {
	public float delay;
	void Start () {
		StartCoroutine (DestroyDelayed());
	}

	IEnumerator DestroyDelayed(){
		yield return new WaitForSeconds (delay);
		Destroy (gameObject);
	}
}
