/*
 * Tweens an object between a hidden and a shown state for any mix of alpha, world position, scale
 * and rotation, all driven by one progress value from 0 to 1. Awake snaps the enabled channels to
 * their hidden values and may start Show at once. Show and Hide only set the direction. Update
 * moves progress by deltaTime over fadeDuration each frame, applies the channels and stops once
 * progress leaves the 0–1 range.
 */
using UnityEngine;

public class GUIAnimation : MonoBehaviour
{
	//Set the type of renderer of this gameobject
	public enum RendererType
	{
		SpriteRenderer,
		MeshRenderer,
	}

	//Private variables that handle the fading progression and the state
	private bool isFading;
	private float fadingProgress;
	/// <summary>
	/// +1 moves toward shown, -1 toward hidden.
	/// </summary>
	private int fadingDirection = 1;

	//Animation duration
	public float fadeDuration;

	//If true, this object will Show as soon as it is created
	public bool callShowOnAwake;

	//Transparency settings
	public bool fadeTransparency;
	public RendererType thisRendererType;
	/// <summary>
	/// These are alpha values; the renderer's RGB stays as it was set.
	/// </summary>
	public float hiddenTransparency;
	public float shownTransparency;
	private SpriteRenderer mySpriteRenderer;
	private MeshRenderer myMeshRenderer;
	
	//Position settings
	public bool fadePosition;
	public Vector3 hiddenPosition;
	public Vector3 shownPosition;
	
	//Scale settings
	public bool fadeScale;
	public Vector3 hiddenScale;
	public Vector3 shownScale;
	
	//Rotation settings
	public bool fadeRotation;
	public Quaternion hiddenRotation;
	public Quaternion shownRotation;

	private void Awake()
	{
		//Show a warning if the tag is not set to "GUIAnimation"
		if (gameObject.tag != "GUIAnimation")
		{
			Debug.Log ("Change the TAG of this GameObject to GUIAnimation");
		}

		//If TransparencyOption is enabled, set the right alpha to the renderer
		if (fadeTransparency)
		{
			switch (thisRendererType)
			{
			case RendererType.SpriteRenderer:
				mySpriteRenderer = GetComponent<SpriteRenderer>();
				
				mySpriteRenderer.color = new Color(mySpriteRenderer.color.r, mySpriteRenderer.color.g, mySpriteRenderer.color.b, hiddenTransparency);
				break;
			case RendererType.MeshRenderer:
				myMeshRenderer = GetComponent<MeshRenderer>();
				
				// Reading material gives this renderer its own material instance, so objects
				// sharing the material are not faded with it.
				myMeshRenderer.material.color = new Color(myMeshRenderer.material.color.r, myMeshRenderer.material.color.g, myMeshRenderer.material.color.b, hiddenTransparency);
				break;
			}
		}

		//If PositionOption is enabled, set its position to the hiddenPosition value
		if (fadePosition)
		{
			// Positions are in world space, not local to a parent.
			transform.position = hiddenPosition;
		}

		//If ScaleOption is enabled, set its local scale to the hiddenScale value
		if (fadeScale)
		{
			transform.localScale = hiddenScale;
		}

		//If RotationOption is enabled, set its rotation to the hiddenRotation value
		if (fadeRotation)
		{
			transform.rotation = hiddenRotation;
		}

		//If callShowOnAwake is enabled, call the Show
		if (callShowOnAwake)
		{
			Show ();
		}
	}
	
	//Call Show
	private void Show()
	{
		isFading = true;
		fadingDirection = 1;

		// Progress is kept as it is mid-transition, so Show during a Hide reverses from the
		// current point; only an undershoot such as -0.03 is reset to 0.
		if (fadingProgress <= 0)
		{
			fadingProgress = 0;
		}
	}

	//Call Hide
	private void Hide()
	{
		isFading = true;
		fadingDirection = -1;

		if (fadingProgress >= 1)
		{
			fadingProgress = 1;
		}
	}

	void Update () 
	{
		//If isFading is triggered, call the right methods together with the right values modified by the transition (fadingProgress and fadingDirection)
		if (isFading)
		{
			// Example: fadeDuration 0.5 and deltaTime 0.02 give a step of 0.04, so a full fade
			// takes 25 frames.
			fadingProgress += (Time.deltaTime / fadeDuration) * fadingDirection;

			if (fadeTransparency)
			{
				FadeTransparency();
			}

			if (fadePosition)
			{
				FadePosition();
			}

			if (fadeScale)
			{
				FadeScale();
			}
			if (fadeRotation)
			{
				FadeRotation();
			}

			// Progress may overshoot, for example to 1.02, but all the lerps clamp, so the final
			// values equal the end state.
			if (fadingProgress >= 1 || fadingProgress <= 0)
			{
				isFading = false;
			}
		}
	}

	//Modify the alpha
	private void FadeTransparency()
	{
		switch (thisRendererType)
		{
		case RendererType.SpriteRenderer:
			mySpriteRenderer.color = new Color(mySpriteRenderer.color.r, mySpriteRenderer.color.g, mySpriteRenderer.color.b, Mathf.Lerp(hiddenTransparency, shownTransparency, fadingProgress));
			break;
		case RendererType.MeshRenderer:
			myMeshRenderer.material.color = new Color(myMeshRenderer.material.color.r, myMeshRenderer.material.color.g, myMeshRenderer.material.color.b, Mathf.Lerp(hiddenTransparency, shownTransparency, fadingProgress));
			break;
		}
	}

	//Modify the position
	private void FadePosition()
	{
		transform.position = Vector3.Lerp(hiddenPosition, shownPosition, fadingProgress);
	}

	//Modify the scale
	private void FadeScale()
	{
		transform.localScale = Vector3.Lerp(hiddenScale, shownScale, fadingProgress);
	}

	//Modify the rotation
	private void FadeRotation()
	{
		transform.rotation = Quaternion.Lerp(hiddenRotation, shownRotation, fadingProgress);
	}
}
