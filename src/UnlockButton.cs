/*
 * When OnClick is invoked, asks the GameModeManager on ButtonGamemode to try an unlock.
 */
using UnityEngine;

public class UnlockButton : MonoBehaviour {

	void OnClick() {
		GameObject.Find("ButtonGamemode").GetComponent<GameModeManager>().TryUnlock();
	}
}
