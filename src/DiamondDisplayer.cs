/*
 * Shows the player's diamond balance in a corner label that survives scene loads and keeps one
 * instance per tag. The label fades in one second after creation and follows the store through the
 * balance event and a read on enable.
 */
using Soomla.Store;
using UnityEngine;
using System.Collections;

public class DiamondDisplayer : MonoBehaviour
{
	private TextMesh label;
	private MeshRenderer labelRenderer;
	private SpriteRenderer icon;
	public int amount;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		
		// The count includes this object, so more than one means an earlier copy already exists.
		if (GameObject.FindGameObjectsWithTag(gameObject.tag).Length > 1)
		{
			Destroy (gameObject);
		}
		
		Vector3 guiCameraPosition = GameObject.Find("GUICamera").GetComponent<Camera>().ViewportToWorldPoint(new Vector2(1f, 1f));
		
		// Viewport (1,1) is the camera's top-right corner; the label sits 0.4 units left of it at
		// a fixed height and depth.
		transform.position = new Vector3 (guiCameraPosition.x - 0.4f, 4f, 4.5f);
		
		label = transform.FindChild("DiamondsAmount").GetComponent<TextMesh>();
		labelRenderer = label.GetComponent<MeshRenderer>();
		icon = transform.FindChild("DiamondsIcon").GetComponent<SpriteRenderer>();
		
		StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
		
		StartCoroutine(ShowDisplayer());
	}

	void OnEnable()
	{
		UpdateAmount();
	}

	void OnDestroy()
	{
		StoreEvents.OnCurrencyBalanceChanged -= onCurrencyBalanceChanged;
	}
	
	public void UpdateAmount()
	{
		try
		{
			amount = StoreInventory.GetItemBalance("diamonds");
		}
		catch
		{
			Debug.Log ("Unable to get diamonds amount!");
		}
		
		try
		{
			label.text = amount.ToString();
		}
		catch
		{
			
		}
	}

	public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
	{
		amount = balance;
		
		try
		{
			label.text = amount.ToString();
		}
		catch
		{
			
		}
	}
		
	private IEnumerator ShowDisplayer()
	{
		icon.color = new Color(1f, 1f, 1f, 0f);
		labelRenderer.material.color = new Color(1f, 1f, 1f, 0f);
		yield return new WaitForSeconds(1);
		
		float progress = 0f;
		
		// Alpha rises with elapsed time and reaches full after about one second; Color.Lerp
		// clamps, so the last step ends at white.
		while (progress <= 1f)
		{
			progress += Time.deltaTime;
			
			Color newColor = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, progress);
			
			icon.color = newColor;
			labelRenderer.material.color = newColor;
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	public void AddScore()
	{
		try
		{
			// The local count is raised before the store grant, so the label updates even if
			// GiveItem throws.
			amount++;
			label.text = amount.ToString();
			
			StoreInventory.GiveItem("diamonds", 1);
		}
		catch
		{
			Debug.Log ("Unable to add diamonds!");
		}

	}
	
	public static int GetBalance()
	{
		try 
		{
			return StoreInventory.GetItemBalance("diamonds");
		}
		catch
		{
			Debug.Log ("Unable to get diamonds amount!");
			return 0;
		}
	}
}
