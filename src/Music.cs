/*
 * Keeps one music object across scene loads: a newer copy sharing the tag destroys itself.
 */
using UnityEngine;

public class Music : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad(gameObject);
		if(GameObject.FindGameObjectsWithTag(gameObject.tag).Length > 1) {
			Destroy(gameObject);
		}
	}
}
