/*
 * Drives input in the shop scene. It fades in from black and starts the ShopTime timed event,
 * which LoadShop ends when returning home. It passes each press to the 2D collider under it as an
 * OnClick message and plays buttonSound for hits on sound layers. LoadShop clears allowInput to
 * stop taps during the fade out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TORVONO;

public class ShopTouchInput : MonoBehaviour {

	public LayerMask clickable2DObjects;
	public LayerMask clickableSoundObjects;
	public AudioSource buttonSound;

	private Camera camGUI;
	public bool allowInput = true;

	private void Awake() {
		camGUI = GameObject.Find("GUICamera").GetComponent<Camera>();

		CameraFade.StartAlphaFade (Color.black, true, .5f, 0, () => { });
		
		SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.LogEvent("ShopTime", true);
	}

	// Update is called once per frame
	private void Update() {
		if(Input.GetMouseButtonDown(0) && allowInput) {
			Check2DHit();
		}
	}

	// Checks for 2D hit
	private bool Check2DHit() {
		Vector2 pos = camGUI.ScreenToWorldPoint(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
		// A zero-direction cast of length 1 acts as a point test at the touch position.
		RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero, 1f, clickable2DObjects);

		if (hit) {
			// Collision detected
			hit.transform.gameObject.SendMessage("OnClick", 0, SendMessageOptions.DontRequireReceiver);
			// Same bit test as in GUITouchInput: the sound plays only if the hit layer's bit is
			// set in clickableSoundObjects.
			if((clickableSoundObjects & 1 << hit.transform.gameObject.layer) == 1 << hit.transform.gameObject.layer)
				buttonSound.Play();

			return true;
		}

		return false;
	}
}
