/*
 * One script serves both the shop and home buttons and picks its action from the GameObject name.
 * Each path blocks further taps, fades to black over 0.5 s and loads the target scene in the
 * fade's callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TORVONO;

public class LoadShop : MonoBehaviour {
	// When this button is pressed, fade scene to shop or fade back to main scene
	private void OnClick() {
		if(gameObject.name == "ButtonShop") {
			foreach(GameObject obj in GameObject.FindGameObjectsWithTag("GUIAnimation"))
				obj.SendMessage("Hide");
			GameObject.Find("GUI").GetComponent<GUITouchInput>().allowInput = false;
			
			CameraFade.StartAlphaFade(Color.black, false, .5f, 0, () => {
				SceneManager.LoadScene("Shop");
			});
		}
		if(gameObject.name == "ButtonHome") {
			GameObject.Find("GUICamera").GetComponent<ShopTouchInput>().allowInput = false;

			CameraFade.StartAlphaFade(Color.black, false, .5f, 0, () => {
				SceneManager.LoadScene("Game");
			});

			// Ends the timed event that ShopTouchInput.Awake started.
			SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.EndTimedEvent("ShopTime");
		}
	}
}
