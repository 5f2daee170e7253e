/*
 * Turns a left-click or touch on the menu screens into OnClick messages. Each press is cast first
 * against 3D colliders through the main camera, then against 2D colliders through the GUI camera.
 * A press that hits neither can start a run. Both casts run on every press, so one touch can reach
 * a 3D and a 2D object at once. The public allowInput flag is also cleared from outside, by the
 * shop button before it leaves the scene.
 */
using FyberPlugin;
using TORVONO;

using UnityEngine;

public class GUITouchInput : MonoBehaviour {
	// Editor variables
	public bool startGameOnNoHit;
	public LayerMask clickable3DObjects;
	public LayerMask clickable2DObjects;
	/// <summary>
	/// Layers whose clicked objects also play buttonSound; the 3D and 2D hit paths test them the
	/// same way.
	/// </summary>
	public LayerMask clickableSoundObjects;
	public AudioSource buttonSound;
	public AudioSource errorSound;
	
	// Internal variables
	private Camera cam;
	private Camera camGUI;
	public bool allowInput = true;

	private void Awake() {
		cam = Camera.main;
		camGUI = GameObject.Find("GUICamera").GetComponent<Camera>();

		// The object name picks which timed analytics event starts; MainMenuTime is ended in
		// Update when a run begins.
		if(gameObject.name == "GUI")
			SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.LogEvent("MainMenuTime", true);
		else if(gameObject.name == "EndGUI")
			SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.LogEvent("GameoverMenuTime", true);
	}
	
	// Update is called once per frame
	private void Update () {
		if(Input.GetMouseButtonDown(0) && allowInput) {
			bool hit3D = Check3DHit();
			bool hit2D = Check2DHit();

			// If the user did not hit an object, execute this
			if(!hit3D && !hit2D && startGameOnNoHit) {
				// Start the game if gamemode is available
				if(GameModeManager.gamemodeUnlocked) {
					buttonSound.Play();
					// Cleared together with allowInput, so the start path can run only once on
					// this screen.
					startGameOnNoHit = false;
					GameObject.Find("WorldSpawner").GetComponent<WorldSpawner>().StartGame();
					GameObject.Find("PlayText").GetComponent<BlinkAlpha>().Hide();
					try {
						// Find returns null when the scene has no daily challenge button; the
						// exception is swallowed so the start continues.
						GameObject.Find("ButtonDailyChallenge").GetComponent<CircleCollider2D>().enabled = false;
					} catch { }

					allowInput = false;
					foreach(GameObject obj in GameObject.FindGameObjectsWithTag("GUIAnimation"))
						obj.SendMessage("Hide");

					// The GUI object is removed 1.5 seconds after the Hide messages have been
					// sent.
					Invoke("DestroyGUI", 1.5f);

					SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.EndTimedEvent("MainMenuTime");
				}
				else
					errorSound.Play();
			}
		}
	}

	// Checks for 3D hit
	private bool Check3DHit() {
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		// The cast reaches 100 units from the camera and only hits layers in clickable3DObjects.
		if(Physics.Raycast(ray, out hit, 100, clickable3DObjects)) {
			// Collision detected
			hit.transform.gameObject.SendMessage("OnClick", 0, SendMessageOptions.DontRequireReceiver);
			// Layer test: shift 1 by the hit object's layer and keep it only if that bit is in the
			// mask; layer 5 gives 32, and the sound plays only when mask & 32 equals 32.
			if((clickableSoundObjects & 1 << hit.transform.gameObject.layer) == 1 << hit.transform.gameObject.layer)
				buttonSound.Play();

			return true;
		}

		return false;
	}

	// Checks for 2D hit
	private bool Check2DHit() {
		Vector2 pos = camGUI.ScreenToWorldPoint(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
		// A zero direction with length 1 works as a point test: only masked 2D colliders under the
		// touch's world position are found.
		RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero, 1f, clickable2DObjects);

		if (hit) {
			// Collision detected
			hit.transform.gameObject.SendMessage("OnClick", 0, SendMessageOptions.DontRequireReceiver);
			if((clickableSoundObjects & 1 << hit.transform.gameObject.layer) == 1 << hit.transform.gameObject.layer)
				buttonSound.Play();

			return true;
		}

		return false;
	}

	private void DestroyGUI () {
		Destroy(GameObject.Find("GUI"));
	}
}
