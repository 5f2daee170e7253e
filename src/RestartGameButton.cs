using UnityEngine;
using UnityEngine.SceneManagement;
using Heyzap;
using TORVONO;
using TheNextFlow.UnityPlugins;

public class RestartGameButton : MonoBehaviour {
	public string sceneName;
	public float time;

	private bool isClicked;

	// Disable its collider and start restart game protocol
	private void OnClick() {
		// Makes the restart run only once, however many taps arrive.
		if(!isClicked) {
			GameObject.Find ("WorldSpawner").GetComponent<WorldSpawner>().DestructWorld();
			Destroy (GameObject.Find ("Grid"));
			isClicked = true;

			SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.EndTimedEvent("GameoverMenuTime");
			
			// Waits 1 s so the world teardown can play before the fade.
			Invoke ("Replay", 1f);
		}
	}

	// Function called to actually change the level
	private void Replay() {
		CameraFade.StartAlphaFade(Color.black, false, .5f, 0, () => {
			SceneManager.LoadScene(sceneName);
		});
	}
}
