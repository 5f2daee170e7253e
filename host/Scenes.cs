/*
 * The scenes Start, Game and Shop, built as Unity loads a scene: the objects that the scripts look
 * up or that carry a project script, with their components and serialized fields set. Art is blank
 * placeholders: a few colours, blank materials and empty objects.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// 5 is the index of Unity's built-in UI layer. Button puts every button on it. UIMask is 1
	/// &lt;&lt; 5 = 32, the mask with just that bit. Every touch input below gets it for its
	/// clickable masks, so those masks name the layer the buttons are on.
	/// </summary>
	const int UILayer = 5;
	static readonly LayerMask UIMask = 1 << UILayer;
	/// <summary>
	/// One shop slot is built per id, in this order. Each slot is a root object named id + "Slot"
	/// (ChristmasSlot, say) that holds an Overlay, an Underlay and a ShopItem-tagged button named
	/// just the id.
	/// </summary>
	static readonly string[] SkinIds = { "Default", "Christmas", "Winter", "Chess", "Sheets", "Retro" };

	/// <summary>
	/// Each builder is handed to Player under its scene name. Host.Boot calls this before it loads
	/// Start, so the names exist first. BackgroundMaterials is registered as three blank materials.
	/// </summary>
	public static void Register()
	{
		Player.RegisterScene("Start", BuildStart);
		Player.RegisterScene("Game", BuildGame);
		Player.RegisterScene("Shop", BuildShop);
		Player.RegisterResources("BackgroundMaterials", Blank("Gradient Blue"), Blank("Gradient Pink"), Blank("Gradient Green"));
	}

	/// <summary>
	/// Start holds only script carriers, each named after its script; TapJoyVideoManager also
	/// carries DontDestroy.
	/// </summary>
	static void BuildStart()
	{
		Make("Start").AddComponent<Start>();
		Make("SoomlaShopManager").AddComponent<SoomlaShopManager>();
		GameObject tapjoy = Make("TapJoyVideoManager");
		tapjoy.AddComponent<TapJoyVideoManager>();
		tapjoy.AddComponent<DontDestroy>();
		Make("TapDaqBootInterstitial").AddComponent<TapDaqBootInterstitial>();
	}

	static void BuildGame()
	{
		// It is tagged MainCamera because Camera.main in this program looks objects up by that
		// tag. It sits at (-10, 10, -10); the shop's main camera keeps the default position.
		Make("Main Camera", null, "MainCamera").AddComponent<Camera>().transform.position = new Vector3(-10, 10, -10);
		Make("GUICamera").AddComponent<Camera>();
		GameObject background = Make("Background");
		background.AddComponent<BackgroundManager>();
		Make("Gradient", background.transform).AddComponent<MeshRenderer>();
		Make("DefaultParticles");
		Make("Grid").AddComponent<MeshRenderer>().enabled = false;
		// Set writes sortingLayerName = "GUI" and sortingOrder = 10 into TextMeshSortingLayer by
		// reflection, which reaches private fields too.
		Set(Label("ScoreLabel", null, "0").AddComponent<TextMeshSortingLayer>(), "sortingLayerName", "GUI", "sortingOrder", 10);
		Label("TimeLabel", null, "");
		// DiamondsAmount and DiamondsIcon are made children first, so both already exist under the
		// displayer when DiamondDisplayer is added.
		GameObject displayer = Make("DiamondDisplayer", null, "DiamondDisplayer");
		Label("DiamondsAmount", displayer.transform, "0");
		Make("DiamondsIcon", displayer.transform).AddComponent<SpriteRenderer>();
		displayer.AddComponent<DiamondDisplayer>();
		Make("AdsCallback", null, "AdsCallback").AddComponent<AdsCallback>();
		GameObject music = Make("Music", null, "Music");
		music.AddComponent<AudioSource>();
		music.AddComponent<Music>();

		GameObject spawnerObject = Make("WorldSpawner");
		// The start tile is a child of WorldSpawner, scaled to 3 by 0.8 by 3 and turned 45 degrees
		// about y. The templates below are separate root objects passed to Player.Prefab.
		GameObject startTile = Tile("StartTile", spawnerObject.transform);
		startTile.transform.localScale = new Vector3(3, 0.8f, 3);
		startTile.transform.rotation = Quaternion.Euler(0, 45, 0);
		WorldSpawner spawner = spawnerObject.AddComponent<WorldSpawner>();
		spawner.prefapTile = Player.Prefab(Tile("Tile", null));
		spawner.prefapDiamond = Prefab("Diamond");
		spawner.prefapAddScore = Player.Prefab(Label("AddScore", null, "+1"));
		// Colours(0.2f) gives (0.2, 0.3, 0.9), (0.9, 0.2, 0.3) and (0.3, 0.9, 0.2): the shade
		// moves one place along the three channels. The skins use 0.4, 0.6 and 0.8 the same way,
		// and chess alone uses white and black.
		spawner.meshColors = Colours(0.2f);
		// Element 0 is the place sound and element 1 the lose sound. Each is an AudioSource on its
		// own child of WorldSpawner.
		spawner.sounds = new[] { Sound("PlaceSound", spawnerObject), Sound("LoseSound", spawnerObject) };
		SkinValues skins = spawnerObject.AddComponent<SkinValues>();
		skins.christmasBackground = Blank("Christmas Background");
		skins.christmasColors = Colours(0.4f);
		skins.christmasParticles = Prefab("ChristmasParticles");
		skins.christmasRoot = Prefab("ChristmasRoot");
		// Four distinct prefab objects, all named ChristmasDiamond.
		skins.christmasDiamonds = new[] { Prefab("ChristmasDiamond"), Prefab("ChristmasDiamond"), Prefab("ChristmasDiamond"), Prefab("ChristmasDiamond") };
		skins.chessBackground = Blank("Chess Background");
		skins.chessColors = new List<Color> { Color.white, Color.black };
		skins.chessDiamonds = Prefab("ChessDiamond");
		skins.chessParticles = Prefab("ChessParticles");
		skins.winterBackground = Blank("Winter Background");
		skins.winterColors = Colours(0.6f);
		skins.winterDiamonds = Prefab("WinterDiamond");
		skins.winterParticles = Prefab("WinterParticles");
		skins.sheetsTile = Player.Prefab(Tile("SheetsTile", null));
		skins.retroBackground = Blank("Retro Background");
		skins.retroColors = Colours(0.8f);
		skins.retroTile = Player.Prefab(Tile("RetroTile", null));
		skins.retroParticles = Prefab("RetroParticles");

		GameObject playText = Label("PlayText", null, "TAP TO PLAY");
		playText.AddComponent<BlinkAlpha>();
		// Passing circle as true gives this button a CircleCollider2D in place of a BoxCollider2D.
		GameObject challenge = Button("ButtonDailyChallenge", null, "GUIAnimation", true);
		Set(challenge.AddComponent<DailyChallenge>(), "rewardSprite", new Sprite { name = "Reward" });
		Animate(challenge, true);

		GameObject gui = Make("GUI");
		// The main menu's input starts the game on a tap that hits nothing; the EndGUI and
		// ReviveGUI inputs are made with false.
		GUITouchInput menuInput = Input(gui, true);
		GameObject modeButton = Button("ButtonGamemode", gui.transform, "GUIAnimation", true);
		Label("GamemodeLabel", modeButton.transform, "CLASSIC");
		modeButton.AddComponent<AudioSource>();
		Set(modeButton.AddComponent<GameModeManager>(), "unlockAd", new Sprite { name = "UnlockWithVideo" }, "unlockDiamond", new Sprite { name = "UnlockWithDiamonds" });
		Animate(modeButton, true);
		// Label always leaves the object Untagged, so the tag is set afterwards. The animation is
		// told to drive a MeshRenderer because a label has that and no SpriteRenderer.
		GameObject explanation = Label("GamemodeExplanation", gui.transform, "");
		explanation.tag = "GUIAnimation";
		Animate(explanation, false).thisRendererType = GUIAnimation.RendererType.MeshRenderer;
		// Lock, UnlockButton and GamemodeExplanation are the menu items whose animations are not
		// shown on awake.
		GameObject lockIcon = Make("Lock", gui.transform, "GUIAnimation");
		lockIcon.AddComponent<SpriteRenderer>();
		Animate(lockIcon, false);
		GameObject unlock = Button("UnlockButton", gui.transform, "GUIAnimation");
		unlock.AddComponent<UnlockButton>();
		Animate(unlock, false);
		foreach (string title in new[] { "TitleTop", "TitleBot" })
		{
			GameObject titleObject = Make(title, gui.transform, "GUIAnimation");
			titleObject.AddComponent<SpriteRenderer>();
			Animate(titleObject, true);
		}
		GameObject shopButton = Button("ButtonShop", gui.transform, "GUIAnimation");
		shopButton.AddComponent<LoadShop>();
		Animate(shopButton, true);
		GUIButton mute = MenuButton("ButtonMute", gui, GUIButton.ButtonType.Mute);
		mute.textureMuted = new Sprite { name = "Muted" };
		mute.textureNotMuted = new Sprite { name = "NotMuted" };
		// The no-ads button takes its product id from GameCore.removeAdsProductID, so the two
		// always agree.
		MenuButton("ButtonNoAds", gui, GUIButton.ButtonType.NoAds).noAdsProductID = GameCore.removeAdsProductID;
		MenuButton("ButtonRestore", gui, GUIButton.ButtonType.RestoreIAP);
		MenuButton("ButtonURL", gui, GUIButton.ButtonType.OpenURL).url = "https://example.com/more-games";

		// EndGUI is deactivated before its input, manager, labels and buttons are added. Its
		// buttons carry the GUI Button tag rather than GUIAnimation.
		GameObject endGUI = Make("EndGUI");
		endGUI.SetActive(false);
		Input(endGUI, false);
		endGUI.AddComponent<EndGUIManager>();
		// This ScoreLabel shares its name with the root one. While EndGUI is inactive, only the
		// root one is active under that name.
		Label("ScoreLabel", endGUI.transform, "");
		Label("BestScoreLabel", endGUI.transform, "");
		RestartGameButton restart = Button("ButtonRestart", endGUI.transform, "GUI Button").AddComponent<RestartGameButton>();
		// Restart and the menu button both load Game, the scene that also holds the main menu:
		// restart with time 1, the menu button after 0.5 s.
		restart.sceneName = "Game";
		restart.time = 1;
		GUIButton share = Button("ButtonShare", endGUI.transform, "GUI Button").AddComponent<GUIButton>();
		share.thisButtonType = GUIButton.ButtonType.Share;
		share.shareTextIncludesScore = true;
		share.shareOfferTitle = "Share your tower";
		share.shareTextBeforeScore = "I stacked";
		share.shareTextAfterScore = "tiles!";
		GUIButton menu = Button("ButtonMenu", endGUI.transform, "GUI Button").AddComponent<GUIButton>();
		menu.thisButtonType = GUIButton.ButtonType.OpenScene;
		menu.sceneName = "Game";
		menu.sceneDelay = 0.5f;

		// ReviveGUI is built inactive like EndGUI. It holds a question label, Yes and No buttons
		// that each carry RespawnButtons, and two UI Images, Filler and BarBackground.
		GameObject reviveGUI = Make("ReviveGUI");
		reviveGUI.SetActive(false);
		Input(reviveGUI, false);
		Label("Label", reviveGUI.transform, "Continue playing?");
		foreach (string answer in new[] { "RespawnButtonYes", "RespawnButtonNo" })
		{
			GameObject answerButton = Button(answer, reviveGUI.transform, "GUIAnimation");
			answerButton.AddComponent<RespawnButtons>();
			Animate(answerButton, true);
		}
		Make("Filler", reviveGUI.transform).AddComponent<Image>();
		Make("BarBackground", reviveGUI.transform).AddComponent<Image>();

		// The spawner gets its two menus only here, because both are built after the spawner
		// itself.
		spawner.endGUI = endGUI;
		spawner.reviveGUI = reviveGUI;
	}

	static void BuildShop()
	{
		Make("Main Camera", null, "MainCamera").AddComponent<Camera>();
		GameObject guiCamera = Make("GUICamera");
		guiCamera.AddComponent<Camera>();
		// The shop's input lives on GUICamera and sets only the 2D and sound masks, both to
		// UIMask. Its button sound is a child of GUICamera.
		ShopTouchInput input = guiCamera.AddComponent<ShopTouchInput>();
		input.clickable2DObjects = UIMask;
		input.clickableSoundObjects = UIMask;
		input.buttonSound = Sound("ButtonSound", guiCamera);
		Button("ButtonHome", null).AddComponent<LoadShop>();
		foreach (string id in SkinIds)
		{
			GameObject slot = Make(id + "Slot");
			Make("Overlay", slot.transform).AddComponent<SpriteRenderer>();
			Make("Underlay", slot.transform).AddComponent<SpriteRenderer>();
			Button(id, slot.transform, "ShopItem").AddComponent<ShopItems>();
		}
		// RewaredVideo starts with its BoxCollider2D and both child renderers disabled.
		// ButtonRewardAd gets its watched sprite and two colours, white and (1, 0.8, 0.2), by
		// reflection.
		GameObject video = Button("RewaredVideo", null);
		video.GetComponent<BoxCollider2D>().enabled = false;
		Make("Underlay", video.transform).AddComponent<SpriteRenderer>().enabled = false;
		Make("Button", video.transform).AddComponent<SpriteRenderer>().enabled = false;
		Set(video.AddComponent<ButtonRewardAd>(), "adShownSprite", new Sprite { name = "VideoWatched" }, "color1", Color.white, "color2", new Color(1, 0.8f, 0.2f));
	}

	/// <summary>
	/// A null parent leaves the object at the root; the tag defaults to Untagged.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
	{
		GameObject made = new GameObject(name) { tag = tag };
		made.transform.parent = parent;
		return made;
	}

	/// <summary>
	/// Every button sits on the UI layer with a SpriteRenderer and one 2D collider: a circle when
	/// circle is true, otherwise a box.
	/// </summary>
	static GameObject Button(string name, Transform parent, string tag = "Untagged", bool circle = false)
	{
		GameObject button = Make(name, parent, tag);
		button.layer = UILayer;
		button.AddComponent<SpriteRenderer>();
		if (circle)
			button.AddComponent<CircleCollider2D>();
		else
			button.AddComponent<BoxCollider2D>();
		return button;
	}

	/// <summary>
	/// Menu buttons are GUIAnimation-tagged children of GUI, shown on awake, with only the type
	/// set; callers fill in the fields that type uses.
	/// </summary>
	static GUIButton MenuButton(string name, GameObject gui, GUIButton.ButtonType type)
	{
		GameObject button = Button(name, gui.transform, "GUIAnimation");
		GUIButton script = button.AddComponent<GUIButton>();
		script.thisButtonType = type;
		Animate(button, true);
		return script;
	}

	static GameObject Label(string name, Transform parent, string text)
	{
		GameObject label = Make(name, parent);
		label.AddComponent<TextMesh>().text = text;
		label.AddComponent<MeshRenderer>();
		return label;
	}

	static GameObject Tile(string name, Transform parent)
	{
		GameObject tile = Make(name, parent);
		tile.AddComponent<MeshRenderer>();
		tile.AddComponent<Rigidbody>();
		return tile;
	}

	static GameObject Prefab(string name) { return Player.Prefab(Make(name)); }

	static Material Blank(string name) { return new Material { name = name }; }

	static List<Color> Colours(float shade)
	{
		return new List<Color> { new Color(shade, 0.3f, 0.9f), new Color(0.9f, shade, 0.3f), new Color(0.3f, 0.9f, shade) };
	}

	static AudioSource Sound(string name, GameObject parent) { return Make(name, parent.transform).AddComponent<AudioSource>(); }

	/// <summary>
	/// All three clickable masks are UIMask, and the button and error sounds are new children of
	/// the menu object.
	/// </summary>
	static GUITouchInput Input(GameObject menu, bool startGameOnNoHit)
	{
		GUITouchInput input = menu.AddComponent<GUITouchInput>();
		input.startGameOnNoHit = startGameOnNoHit;
		input.clickable3DObjects = UIMask;
		input.clickable2DObjects = UIMask;
		input.clickableSoundObjects = UIMask;
		input.buttonSound = Sound("ButtonSound", menu);
		input.errorSound = Sound("ErrorSound", menu);
		return input;
	}

	/// <summary>
	/// Every animation fades transparency over 0.5 s up to a shown transparency of 1; only
	/// showOnAwake differs between callers.
	/// </summary>
	static GUIAnimation Animate(GameObject target, bool showOnAwake)
	{
		GUIAnimation animation = target.AddComponent<GUIAnimation>();
		animation.fadeDuration = 0.5f;
		animation.callShowOnAwake = showOnAwake;
		animation.fadeTransparency = true;
		animation.shownTransparency = 1;
		return animation;
	}

	/// <summary>Sets serialized fields, private ones too, by name and value pairs.</summary>
	static void Set(object target, params object[] fieldsAndValues)
	{
		// Even entries are field names and odd entries their values. A name GetField does not find
		// on the target's type gives null, so SetValue throws NullReferenceException. An odd count
		// ends in IndexOutOfRangeException.
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
			target.GetType().GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fieldsAndValues[i + 1]);
	}
}
