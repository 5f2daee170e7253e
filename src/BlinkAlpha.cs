/*
 * Pulses the renderer's alpha until Hide is called, then fades it to zero over one second and
 * destroys the object.
 */
using UnityEngine;

public class BlinkAlpha : MonoBehaviour {

	float progress;

	MeshRenderer myRenderer;

	bool hide;

	float hideStartAlpha;

	// Use this for initialization
	void Awake () {
		myRenderer = GetComponent <MeshRenderer> ();
	}
	
	// Update is called once per frame
	void Update () {
		if(!hide)
		{
			progress += Time.deltaTime;

			// Alpha is |sin(progress·π/2)|, which repeats every two seconds: at progress 1 it is
			// 1, and at 2 it is 0.
			myRenderer.material.color = new Color(myRenderer.material.color.r, myRenderer.material.color.g, myRenderer.material.color.b, Mathf.Lerp(0, 1f, Mathf.Abs(Mathf.Sin(progress * Mathf.PI * 0.5f))));
		}
		else
		{
			progress += Time.deltaTime;

			myRenderer.material.color = new Color(myRenderer.material.color.r, myRenderer.material.color.g, myRenderer.material.color.b, Mathf.Lerp(hideStartAlpha, 0, progress));

			if(progress >= 1f)
			{
				GameObject.Destroy(gameObject);
			}
		}
	}

	public void Hide()
	{
		// Starting from the current alpha keeps the fade-out from jumping, and resetting progress
		// makes it last one second.
		hideStartAlpha = myRenderer.material.color.a;

		progress = 0;
		hide = true;
	}
}
