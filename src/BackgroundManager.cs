/*
 * Starts a camera fade with black on wake. On request, it gives the Gradient child a material
 * picked at random from the BackgroundMaterials resources.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour {

	public Color[,] colors = new Color[2,2];

	// Use this for initialization
	void Awake () {
		CameraFade.StartAlphaFade(Color.black, true, 0.5f, 0f, delegate(){});
	}
	
	public void SetRandomBackground()
	{
		MeshRenderer gradient = transform.FindChild ("Gradient").GetComponent <MeshRenderer> ();

		Object [] materials = Resources.LoadAll ("BackgroundMaterials");

		Material material = materials[Random.Range(0,materials.Length)] as Material;

		gradient.material = material;
	}
}
