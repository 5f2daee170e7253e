/*
 * Splash scene that fades in from white, then loads the Game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Soomla.Store;

public class Start : MonoBehaviour {

	void Awake() {
		
		CameraFade.StartAlphaFade(Color.white, true, 1f);
		
	}

	private float timePassed = 0;
	private bool started = false;

	// Update is called once per frame
	void Update () {
		timePassed += Time.deltaTime;

		// Loads once the splash screen is gone and 1.5 s have passed, or after 2.5 s regardless.
		if((!Application.isShowingSplashScreen && timePassed > 1.5f) || timePassed > 2.5f) {
			SceneManager.LoadScene("Game");
		}
	}
}
