/*
 * Shared by the yes and no respawn buttons; any object not named RespawnButtonYes cancels.
 */
using UnityEngine;

public class RespawnButtons : MonoBehaviour {
	private void OnClick() {
		WorldSpawner ws = GameObject.Find("WorldSpawner").GetComponent<WorldSpawner>();
		if(gameObject.name == "RespawnButtonYes")
			ws.Respawn();
		else
			ws.CancelRespawn();
	}
}
