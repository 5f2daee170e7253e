/*
 * Runs one round of a tile-stacking game. A square tile spins above the stack, and a click drops
 * it. Its width becomes the square that fits inside the tile below at the current angle. Awake
 * applies the saved skin and spawns the first spinning tile, StartGame applies the mode and lets
 * clicks count, and Update drives the spin, the half-second drop and the camera. The latest*
 * fields carry the previous tile's angle, height and scale from SaveLatestValues into SpawnTile
 * and the fit math. A failed drop goes to EndGame, which either offers a video-funded revive
 * (Respawn, AdReward, DoRespawn) or zooms the camera out to the end screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using KHD = TORVONO;

public class WorldSpawner : MonoBehaviour
{
    /// <summary>
    /// Vertical size of each tile and the amount the stack and the camera rise per placement; the
    /// Sheets skin lowers it to 0.5.
    /// </summary>
    private float tileHeight = 0.8f;

    /// <summary>
    /// Consecutive imperfect drops; it resets on a perfect drop or when it reaches the Classic (3)
    /// or Fast (5) threshold.
    /// </summary>
    private int counterFailedTiles = 0;
	/// <summary>
	/// Static, so the count carries over to later instances of this component in the same run;
	/// reaching 3 shows one interstitial.
	/// </summary>
	public static int counterToInterstitial = 0;
    private bool interstitialShown;

    public GameObject prefapTile;
    public GameObject prefapDiamond;
    public GameObject prefapAddScore;
    /// <summary>
    /// Palette the tile colors blend through; skins may replace it, and SetStartColor and
    /// SetMeshColor index into it, so it must hold at least one color.
    /// </summary>
    public List<Color> meshColors = new List<Color>();
    /// <summary>
    /// Index 0 plays for each point, index 1 for a failed round.
    /// </summary>
    public AudioSource[] sounds;

    /// <summary>
    /// Values of the last placed tile; SaveLatestValues in Awake overwrites these literals before
    /// anything reads them.
    /// </summary>
    private float latestScale = 3, latestAngle = 45;
    private bool gameIsRunning;

    /// <summary>
    /// Four markers parented to the spinning tile; SpawnTile shows as many as
    /// perfectPositionCounter.
    /// </summary>
    private GameObject[] diamonds = new GameObject[4];
    public float score, bestScore;
    /// <summary>
    /// Every tile's body with the start tile first; DestructWorld treats index 0 as the start tile.
    /// </summary>
    private List<Rigidbody> allBlocks = new List<Rigidbody>();

    private Transform activeTile, cam;
    private Camera camCamera;
    private TextMesh scoreLabel;

    public GameObject endGUI, reviveGUI;

    private float rotationSpeed;
    /// <summary>
    /// thisHeight is the spawn height the drop starts from, spawnScale and endScale are the drop's
    /// start and target widths, and clickAngle and endAngle are its start and target rotation.
    /// </summary>
    private float latestHeight, spawnScale, thisHeight, endScale, clickAngle, endAngle;
    /// <summary>
    /// tileIsActive means a tile is spinning and waiting for a click; tileIsPlacing means the drop
    /// animation is running; a click swaps one for the other.
    /// </summary>
    private bool tileIsActive, tileIsPlacing;

    private float placingProgress;

    /// <summary>
    /// Tiles per blend between two palette entries; 1 makes each tile take the next color outright.
    /// </summary>
    private float colorSteps = 6;
    private bool changeColor = true;
    private float colorProgress;
    /// <summary>
    /// colorDirection is +1 or -1 and sets which way the palette is walked, wrapping at both ends.
    /// </summary>
    private int colorDirection, colorIndex, nextColorIndex;

    private float camLerpProgress;
    private bool camIsLerping;
    /// <summary>
    /// Camera height when the current rise began.
    /// </summary>
    private float camPositionY;
    /// <summary>
    /// Start and target positions of the zoom-out after the round ends.
    /// </summary>
    private Vector3 camGameEndPosition, camGUIEndPosition;
    private float camEndOrthographicSize;

    /// <summary>
    /// Cleared by Respawn or CancelRespawn to stop the revive countdown early.
    /// </summary>
    private bool waitForRespawnAnswere = true;
    /// <summary>
    /// allowRespawn lets Respawn act once; didRespawn marks a granted revive, so EndGame won't
    /// offer a second.
    /// </summary>
    private bool allowRespawn = true;
    private bool didRespawn;

    /// <summary>
    /// Run of consecutive perfect drops; five in a row widen the tile, except in Perfect mode,
    /// where the run is held at four.
    /// </summary>
    private int perfectPositionCounter;
    private bool expandTile;

    private Transform grid;
    private MeshRenderer gridRenderer;
    /// <summary>
    /// Only the default skin turns the landing preview grid on, and StartGame keeps it only in
    /// Classic.
    /// </summary>
    private bool updateGrid;
    private bool reactivateAudio;

    private bool isPerfectlyPlaced;

    /// <summary>
    /// Set on the first click in Rush and cleared in EndGame; while set, Update advances the Rush
    /// timer.
    /// </summary>
    public bool countSeconds;

    /// <summary>
    /// Elapsed Rush seconds, which become the score when the countdown is completed.
    /// </summary>
    private float rushPassedTime;
    private TextMesh rushLabel;
    /// <summary>
    /// Cleared when the Rush countdown hits zero, so later drops neither spawn tiles nor end the
    /// game again.
    /// </summary>
    private bool rushIsRunning = true;

    /// <summary>
    /// Set to 2 in Fast mode; scales the spin speed of each tile spawned after StartGame.
    /// </summary>
    private float speedMultiplier = 1;

    /// <summary>
    /// Order matters here. InitializeSkin may replace the start tile, palette and tile prefab, so
    /// it runs before the start tile's body is recorded, its color is set and its values are saved.
    /// SaveLatestValues must come before SpawnTile, which sizes and places the new tile from those
    /// values. The first tile spins from now on, but clicks only count once StartGame sets
    /// gameIsRunning.
    /// </summary>
    void Awake()
    {
        grid = GameObject.Find("Grid").transform;
        gridRenderer = grid.GetComponent<MeshRenderer>();
        activeTile = transform.FindChild("StartTile");
        InitializeSkin();
        allBlocks.Add(activeTile.GetComponent<Rigidbody>());
        cam = Camera.main.transform;
        camCamera = cam.GetComponent<Camera>();
        scoreLabel = GameObject.Find("ScoreLabel").GetComponent<TextMesh>();
        SetStartColor();
        SaveLatestValues();
        SpawnTile();
        BannerAdsManager.ShowBanner();
        // Requests a rewarded video ahead of time so that EndGame can offer a revive.
        if (!Heyzap.HZIncentivizedAd.IsAvailable())
        {
            Heyzap.HZIncentivizedAd.Fetch();
        }
        TapJoyVideoManager.LoadVideo();
    }

    /// <summary>
    /// Revive path: hides the revive prompt and countdown bar, then starts the animation that
    /// resizes the top tile and resumes play.
    /// </summary>
    public void AdReward()
    {
        foreach (GameObject animationObject in GameObject.FindGameObjectsWithTag("GUIAnimation"))
        {
            animationObject.SendMessage("Hide", 0, SendMessageOptions.DontRequireReceiver);
        }
        Image loadingBar = GameObject.Find("Filler").GetComponent<Image>();
        Image loadingBarBackground = GameObject.Find("BarBackground").GetComponent<Image>();
        loadingBar.CrossFadeAlpha(0.0f, 0.5f, true);
        loadingBarBackground.CrossFadeAlpha(0.0f, 0.5f, true);
        StartCoroutine(DoRespawn());
    }

    /// <summary>
    /// Ends the round as if the revive were declined: the same GUI hiding and the same end-camera
    /// setup as EndGame.
    /// </summary>
    public void AdChrashed()
    {
        foreach (GameObject animationObject in GameObject.FindGameObjectsWithTag("GUIAnimation"))
        {
            animationObject.SendMessage("Hide", 0, SendMessageOptions.DontRequireReceiver);
        }
        Image loadingBar = GameObject.Find("Filler").GetComponent<Image>();
        Image loadingBarBackground = GameObject.Find("BarBackground").GetComponent<Image>();
        loadingBar.CrossFadeAlpha(0.0f, 0.5f, true);
        loadingBarBackground.CrossFadeAlpha(0.0f, 0.5f, true);
        Destroy(scoreLabel.gameObject);
        // Zoom and camera target grow with stack height; a top tile at y 6 gives an orthographic
        // size of 8 and a camera height of 15.
        camEndOrthographicSize = 5.0f + (activeTile.position.y * 0.5f);
        gameIsRunning = false;
        camGameEndPosition = cam.position;
        camGUIEndPosition = new Vector3(cam.position.x, 11.0f + (activeTile.position.y * 2.0f / 3.0f), cam.position.z);
        camIsLerping = true;
        camLerpProgress = 0;
    }

    /// <summary>
    /// Reads the saved skin name and swaps the palette, background material, diamond prefab,
    /// particles and tile prefab to match; any other name, empty included, falls to default, the
    /// only case that enables the grid.
    /// </summary>
    void InitializeSkin()
    {
        string skin = PlayerPrefs.GetString("Skin");
        SkinValues skinValues = GetComponent<SkinValues>();
        MeshRenderer gradientRenderer = GameObject.Find("Gradient").GetComponent<MeshRenderer>();
        GameObject diamond = prefapDiamond;
        GameObject particles = GameObject.Find("DefaultParticles");
        switch (skin)
        {
            case "Christmas":
                {
                    meshColors = skinValues.christmasColors;
                    // One of the skin's diamond prefabs is picked at random for all four markers.
                    diamond = skinValues.christmasDiamonds[Random.Range(0,skinValues.christmasDiamonds.Length)];
                    particles = skinValues.christmasParticles;
                    gradientRenderer.material = skinValues.christmasBackground;
                    Instantiate(skinValues.christmasRoot, new Vector3(0, -1.5f, 0), Quaternion.Euler(new Vector3(0, 45, 0)));
                    break;
                }
            case "Winter":
                {
                    meshColors = skinValues.winterColors;
                    gradientRenderer.material = skinValues.winterBackground;
                    diamond = skinValues.winterDiamonds;
                    particles = skinValues.winterParticles;
                    break;
                }
            case "Chess":
                {
                    meshColors = skinValues.chessColors;
                    gradientRenderer.material = skinValues.chessBackground;
                    diamond = skinValues.chessDiamonds;
                    particles = skinValues.chessParticles;
                    colorSteps = 1;
                    break;
                }
            case "Sheets":
                {
                    // Thinner tiles lower both the stack step and the camera rise, since both read
                    // tileHeight.
                    tileHeight = 0.5f;
                    prefapTile = skinValues.sheetsTile;
                    GameObject.Find("Background").GetComponent<BackgroundManager>().SetRandomBackground();
                    break;
                }
            case "Retro":
                {
                    meshColors = skinValues.retroColors;
                    prefapTile = skinValues.retroTile;
                    gradientRenderer.material = skinValues.retroBackground;
                    particles = skinValues.retroParticles;
                    // The Retro start tile is a new instance of that skin's prefab, 3 by 0.8 at 45
                    // degrees, and it becomes activeTile so Awake records it in place of the
                    // scene's tile.
                    Destroy(GameObject.Find("StartTile"));
                    Transform firstBlock = Instantiate(prefapTile).transform;
                    firstBlock.localRotation = Quaternion.Euler(new Vector3(0,45,0));
                    firstBlock.localScale = new Vector3(3, 0.8f, 3);
                    firstBlock.position = Vector3.zero;
                    activeTile = firstBlock;
                    break;
                }
            default:
                {
                    updateGrid = true;
                    GameObject.Find("Background").GetComponent<BackgroundManager>().SetRandomBackground();
                    break;
                }
        }
        // Four diamonds are made for every skin, each at 0.2 scale.
        for (int i = 0; i < 4; i++)
        {
            diamonds[i] = Instantiate(diamond);
            diamonds[i].transform.localScale = Vector3.one * 0.2f;
        }
        // Only a skin that supplied its own particle object replaces the scene's default
        // particles.
        if (particles != GameObject.Find("DefaultParticles"))
        {
            Destroy(GameObject.Find("DefaultParticles"));
            GameObject graphics = Instantiate(particles);
            graphics.transform.parent = GameObject.Find("Background").transform;
        }
        // The skin data is only read here, so the component is removed afterwards.
        Destroy(GetComponent<SkinValues>());
    }

    /// <summary>
    /// Applies mode settings when StartGame runs and logs the chosen mode as an analytics event.
    /// </summary>
    void InitializeGamemode()
    {
        if (GameModeManager.gameMode == GameModeManager.GameMode.Rush)
        {
            // Rush counts down from 25 tiles; AddScore decrements the score.
            score = 25;
            rushLabel = GameObject.Find("TimeLabel").GetComponent<TextMesh>();
            KHD.SingletonCrossSceneAutoCreate<KHD.FlurryAnalytics>.Instance.LogEvent("GamemodeRush");
        }
        else if(GameModeManager.gameMode == GameModeManager.GameMode.Fast)
        {
            speedMultiplier = 2;
            // Doubles the speed of the tile already spinning since Awake; later tiles get the
            // doubled speed through speedMultiplier.
            rotationSpeed *= 2;
            KHD.SingletonCrossSceneAutoCreate<KHD.FlurryAnalytics>.Instance.LogEvent("GamemodeFast");
        }
        else if (GameModeManager.gameMode == GameModeManager.GameMode.Classic)
        {
            KHD.SingletonCrossSceneAutoCreate<KHD.FlurryAnalytics>.Instance.LogEvent("GamemodeClassic");
        }
        else if(GameModeManager.gameMode == GameModeManager.GameMode.Perfect)
        {
            KHD.SingletonCrossSceneAutoCreate<KHD.FlurryAnalytics>.Instance.LogEvent("GamemodePerfect");
        }
    }

    /// <summary>
    /// Each frame: while a tile spins, this updates the grid preview and waits for a click; while a
    /// tile drops, it animates the tile and, at the end, scores and either spawns the next tile or
    /// ends the game; then the camera and Rush timer update.
    /// </summary>
    void Update()
    {
        if (tileIsActive)
        {
            // Angle between the spinning tile and the one below, folded into 0 to 90 degrees
            // because a square repeats every 90; for example, 45 and 310 give 265, which folds to
            // 85.
            float angle = Mathf.Abs(activeTile.eulerAngles.y - latestAngle);
            if (angle > 0)
            {
                while (angle >= 90)
                {
                    angle -= 90;
                }
            }
            else if (angle < 0)
            {
                while (angle <= -90)
                {
                    angle += 90;
                }
            }
            if (updateGrid)
            {
                // Square that fits inside the tile below when turned by angle: gridSide1 is where
                // its corner meets the lower tile's edge and gridSide2 is its side; with scale 3
                // at 45 degrees, gridSide1 is 1.5 and gridSide2 about 2.12, while at 0 degrees
                // both are 3.
                float gridSide1 = (latestScale) / (1 + Mathf.Tan(angle * Mathf.Deg2Rad));
                float gridSide2 = Mathf.Sqrt(Mathf.Pow(gridSide1, 2) + Mathf.Pow(latestScale - gridSide1, 2));
                grid.rotation = activeTile.rotation;
                grid.localScale = new Vector3(gridSide2-0.005f, 0.71f, gridSide2-0.005f);
                grid.position = (latestHeight + 0.05f) * Vector3.up;
            }
            if (Input.GetMouseButtonDown(0))
            {
                if (gameIsRunning)
                {
                    // In Rush the timer starts on the first click, not at StartGame.
                    if (!countSeconds && GameModeManager.gameMode == GameModeManager.GameMode.Rush)
                    {
                        countSeconds = true;
                    }
                    tileIsActive = false;
                    tileIsPlacing = true;
                    placingProgress = 0;

                    camIsLerping = true;
                    camLerpProgress = 0;
                    camPositionY = cam.position.y;

                    // Same fit as the preview, computed even when the grid is off, because it sets
                    // the dropped tile's width.
                    float updatedGridSide1 = (latestScale) / (1 + Mathf.Tan(angle * Mathf.Deg2Rad));
                    endScale = Mathf.Sqrt(Mathf.Pow(updatedGridSide1, 2) + Mathf.Pow(latestScale - updatedGridSide1, 2));

                    isPerfectlyPlaced = false;
                    clickAngle = activeTile.eulerAngles.y;
                    // A drop within 5 degrees of lining up counts as perfect; the tile keeps the
                    // lower tile's full width and angle.
                    if (Mathf.Abs(angle) > 85f || Mathf.Abs(angle) < 5f)
                    {
                        // Shifts clickAngle by a multiple of 90 so the drop turns the short way;
                        // with latestAngle 45 and clickAngle 317, round(-3.02) is -3, so
                        // clickAngle becomes 47 and the tile turns 2 degrees to 45.
                        float deg = Mathf.Round((latestAngle - clickAngle) / 90f) * 90f;
                        clickAngle += deg;
                        endAngle = latestAngle;
                        endScale = latestScale;
                        if (updateGrid)
                        {
                            grid.rotation = Quaternion.AngleAxis(endAngle, Vector3.up);
                            grid.localScale = new Vector3(endScale - 0.01f, 0.71f, endScale - 0.01f);
                        }

                        perfectPositionCounter++;
                        // In Perfect mode the run is held at 4, so the widening at five never
                        // happens there.
                        if(GameModeManager.gameMode == GameModeManager.GameMode.Perfect && perfectPositionCounter == 5)
                        {
                            perfectPositionCounter = 4;
                        }
                        isPerfectlyPlaced = true;
                        counterFailedTiles = 0;
                    }
                    else
                    {
                        perfectPositionCounter = 0;
                        endAngle = activeTile.eulerAngles.y;
						counterFailedTiles++;
						// && binds tighter than ||, so this means three misses in Classic or five
						// in Fast; no other mode adds to the interstitial count.
						if (counterFailedTiles == 3 && GameModeManager.gameMode == GameModeManager.GameMode.Classic || counterFailedTiles == 5 && GameModeManager.gameMode == GameModeManager.GameMode.Fast) {
							counterToInterstitial++;
							counterFailedTiles = 0;
						}

						// Because counterToInterstitial is static, it may already stand near 3
						// from an earlier round.
						if(counterToInterstitial>= 3 && !interstitialShown){

							counterToInterstitial = 0;
							interstitialShown = true;
							InterstitialAdsManager.ShowInterstitialImmediately();
						}

                    }

                    // Below five in a row, the diamonds are hidden and moved off the tile;
                    // SpawnTile reattaches them to the next tile.
                    if (perfectPositionCounter < 5)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            diamonds[i].SetActive(false);
                            diamonds[i].transform.parent = transform;
                        }
                    }
                    else
                    {
                        // Fifth perfect drop in a row: the tile widens by 0.5, up to 3, and the
                        // run restarts; 2.8 becomes 3 and 2.0 becomes 2.5.
                        expandTile = true;
                        if (endScale + 0.5f > 3)
                        {
                            endScale = 3;
                        }
                        else
                        {
                            endScale += 0.5f;
                        }
                        perfectPositionCounter = 0;
                    }
                }
            }
            else
            {
                // Spins at the signed speed chosen in SpawnTile.
                activeTile.Rotate(Vector3.up, rotationSpeed * Time.deltaTime);
            }
        }

        if (tileIsPlacing)
        {
            // The drop takes half a second. The tile moves from its spawn height to one tileHeight
            // above the lower tile while its width and angle move to their targets.
            placingProgress += Time.deltaTime * 2.0f;
            float newHeight = Mathf.Lerp(thisHeight, latestHeight + tileHeight, placingProgress);
            float newScale = Mathf.Lerp(spawnScale, endScale, placingProgress);
            float newAngle = Mathf.Lerp(clickAngle, endAngle, placingProgress);
            // The diamonds stay parented to the widening tile, so dividing their local scale by
            // its size keeps them at 0.2 units in the world.
            if (expandTile)
            {
                for (int i = 0; i < 4; i++)
                {
                    diamonds[i].transform.localScale = new Vector3(0.2f / newScale, 0.2f / tileHeight, 0.2f / newScale);
                }
            }
            // Progress can pass 1, so the tile snaps to its exact targets here.
            if (placingProgress >= 1)
            {
                activeTile.localScale = new Vector3(endScale, tileHeight, endScale);
                activeTile.position = new Vector3(0, latestHeight + tileHeight, 0);
                activeTile.rotation = Quaternion.Euler(0, endAngle, 0);
                // A positive run only follows a perfect drop, so this pays a diamond for each
                // perfect drop, including the one that widened the tile.
                if (perfectPositionCounter > 0 || isPerfectlyPlaced)
                {
                    GameObject.Find("DiamondDisplayer").GetComponent<DiamondDisplayer>().AddScore();
                    GameObject scoreFly = Instantiate(prefapAddScore);
                    Destroy(scoreFly, 1);
                }

                // Perfect mode ends on the first imperfect drop, whatever the tile's width.
                if (GameModeManager.gameMode == GameModeManager.GameMode.Perfect)
                {
                    if (isPerfectlyPlaced)
                    {
                        AddScore();
                        SaveLatestValues();
                        SpawnTile();
                        if (updateGrid)
                        {
                            // The grid fades by 6/255 per tile from 100/255 and is removed on the
                            // 17th tile, when alpha reaches -2/255.
                            gridRenderer.material.color = new Color(0, 0, 0, gridRenderer.material.color.a - (6.0f / 255.0f));
                            if (gridRenderer.material.color.a <= 0)
                            {
                                Destroy(grid.gameObject);
                                updateGrid = false;
                            }
                        }
                    }
                    else
                    {
                        EndGame();
                    }
                }
                else
                {
                    AddScore();
                    // Other modes end the round once the fitted width drops below 0.5. After the
                    // Rush countdown reaches zero, AddScore has already ended the game, so neither
                    // branch runs.
                    if (endScale >= 0.5f)
                    {
                        if (rushIsRunning)
                        {
                            SaveLatestValues();
                            SpawnTile();
                            if (updateGrid)
                            {
                                gridRenderer.material.color = new Color(0, 0, 0, gridRenderer.material.color.a - (6.0f / 255.0f));
                                if (gridRenderer.material.color.a <= 0)
                                {
                                    Destroy(grid.gameObject);
                                    updateGrid = false;
                                }
                            }
                        }
                    }
                    else if (rushIsRunning)
                    {
                        EndGame();
                    }
                }
                tileIsPlacing = false;
                expandTile = false;
            }
            else
            {
                activeTile.localScale = new Vector3(newScale, tileHeight, newScale);
                activeTile.position = new Vector3(0, newHeight, 0);
                activeTile.rotation = Quaternion.Euler(0, newAngle, 0);
            }
        }
        SetCamPosition();

        // The Rush timer shows elapsed seconds to two decimals.
        if (countSeconds)
        {
            rushPassedTime += Time.deltaTime;
            rushLabel.text = rushPassedTime.ToString("0.00");
        }
    }

    /// <summary>
    /// Records the tile just placed as the base for the next fit; SpawnTile reads these values, so
    /// this must run first.
    /// </summary>
    void SaveLatestValues()
    {
        latestAngle = activeTile.eulerAngles.y;
        latestHeight = activeTile.position.y;
        latestScale = activeTile.localScale.x;
    }

    /// <summary>
    /// Creates the next tile 3 units above the last one at half its width but no less than 1 (3
    /// gives 1.5, 1.6 gives 1). It gets a random angle, the next blended color and a spin of 70 to
    /// 100 degrees per second times speedMultiplier, in a random direction.
    /// </summary>
    void SpawnTile()
    {
        tileIsActive = true;
        activeTile = Instantiate(prefapTile).transform;
        allBlocks.Add(activeTile.GetComponent<Rigidbody>());
        if (latestScale / 2 > 1.0f)
        {
            spawnScale = latestScale / 2;
        }
        else
        {
            spawnScale = 1.0f;
        }

        activeTile.localScale = new Vector3(spawnScale, tileHeight, spawnScale);
        activeTile.position = new Vector3(0, latestHeight + 3, 0);
        activeTile.rotation = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up);
        SetMeshColor();
        rotationSpeed = Random.Range(70 * speedMultiplier, 100 * speedMultiplier) * (Random.Range(0, 2) * 2 - 1);
        // Start height for the drop in Update.
        thisHeight = activeTile.position.y;

        // The diamonds sit at four local corners of the new tile, and one is shown per step of the
        // current perfect run; a run of 2 shows the first two.
        for (int i = 0; i < 4; i++)
        {
            diamonds[i].transform.parent = activeTile;
            float delta = 0.4f;
            switch (i)
            {
                case 0:
                    diamonds[i].transform.localPosition = new Vector3(delta, 1, delta);
                    break;
                case 1:
                    diamonds[i].transform.localPosition = new Vector3(-delta, 1, delta);
                    break;
                case 2:
                    diamonds[i].transform.localPosition = new Vector3(-delta, 1, -delta);
                    break;
                case 3:
                    diamonds[i].transform.localPosition = new Vector3(delta, 1, -delta);
                    break;
            }
            if(i < perfectPositionCounter)
            {
                diamonds[i].SetActive(true);
            }
            else
            {
                diamonds[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Rush counts down and ends the game at zero, with the completed run handled in EndGame; other
    /// modes count up.
    /// </summary>
    void AddScore()
    {
        if (GameModeManager.gameMode == GameModeManager.GameMode.Rush)
        {
            score--;
            scoreLabel.text = score.ToString();
            if (score == 0)
            {
                // EndGame reads a score of 0 as a completed Rush run, so it must see the
                // decremented value.
                EndGame();
                rushIsRunning = false;
            }
            else
            {
                sounds[0].Play();
            }
        }
        else
        {
            score++;
            scoreLabel.text = score.ToString();
            sounds[0].Play();
        }
    }

	/// <summary>
	/// Colors the start tile with a random palette entry, picks a random direction and the neighbor
	/// to blend toward, and wraps past either end.
	/// </summary>
	private void SetStartColor() {
		if (changeColor)
        {
            colorIndex = Random.Range(0, meshColors.Count);
            activeTile.GetComponent<MeshRenderer>().material.color = meshColors[colorIndex];
            colorDirection = Random.Range(0, 2) * 2 - 1;
            colorProgress = 0;
            nextColorIndex = colorIndex + colorDirection;
            if (colorDirection > 0 && nextColorIndex >= meshColors.Count)
            {
                nextColorIndex = 0;
            }
            if (colorDirection < 0 && nextColorIndex < 0)
            {
                nextColorIndex = meshColors.Count - 1;
            }
        }
    }

    /// <summary>
    /// Advances the blend by 1/colorSteps per tile; past 1 it moves to the next pair and restarts
    /// at one step. With 6 steps a pair spans six tiles; with 1 step each tile takes the next
    /// palette color.
    /// </summary>
    void SetMeshColor()
    {
        if (changeColor)
        {
            colorProgress += 1f / colorSteps;
            if (colorProgress > 1)
            {
                colorProgress = 1f / colorSteps;
                colorIndex = nextColorIndex;
                nextColorIndex = colorIndex + colorDirection;
                if (colorDirection > 0 && nextColorIndex >= meshColors.Count)
                {
                    nextColorIndex = 0;
                }
                if (colorDirection < 0 && nextColorIndex < 0)
                {
                    nextColorIndex = meshColors.Count - 1;
                }
            }
            Color newColor = Color.Lerp(meshColors[colorIndex], meshColors[nextColorIndex], colorProgress);
            activeTile.GetComponent<MeshRenderer>().material.color = newColor;
        }
    }

    /// <summary>
    /// During play, each click raises the camera one tileHeight over half a second. After the
    /// round, it zooms out from size 5 over one second, moves to the end view, then shows the end
    /// screen.
    /// </summary>
    void SetCamPosition()
    {
        if (camIsLerping)
        {
            if (gameIsRunning)
            {
                camLerpProgress += Time.deltaTime * 2.0f;
                // Each click restarts the rise from the camera's current height.
                float newY = Mathf.Lerp(camPositionY, camPositionY + tileHeight, camLerpProgress);
                if (camLerpProgress >= 1)
                {
                    newY = camPositionY + tileHeight;
                    camLerpProgress = 0;
                    camIsLerping = false;
                }
                cam.position = new Vector3(cam.position.x, newY, cam.position.z);
            }
            else
            {
                camLerpProgress += Time.deltaTime;
                float newOrthographicSize = Mathf.Lerp(5.0f, camEndOrthographicSize, camLerpProgress);
                camCamera.orthographicSize = newOrthographicSize;
                Vector3 newPosition = Vector3.Lerp(camGameEndPosition, camGUIEndPosition, camLerpProgress);
                cam.position = newPosition;
                if (camLerpProgress >= 1)
                {
                    camLerpProgress = 0;
                    camIsLerping = false;
                    endGUI.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Starts scoring and clicks. Only Classic keeps the grid, shown at alpha 100/255; other modes
    /// destroy it. Also opens a timed analytics event that the no-revive end path closes.
    /// </summary>
    public void StartGame()
    {
        if (GameModeManager.gameMode != GameModeManager.GameMode.Classic)
        {
            updateGrid = false;
        }

        grid = GameObject.Find("Grid").transform;
        gridRenderer = grid.GetComponent<MeshRenderer>();

        if (updateGrid)
        {
            gridRenderer.enabled = true;
            gridRenderer.material.color = new Color(0, 0, 0, 100.0f/255.0f);
        }
        else
        {
            Destroy(grid.gameObject);
        }
        gameIsRunning = true;
        InitializeGamemode();
        KHD.SingletonCrossSceneAutoCreate<KHD.FlurryAnalytics>.Instance.LogEvent("GameDuration", true);
    }

    /// <summary>
    /// In Rush, a score of 0 means all 25 tiles were placed, so the elapsed time becomes the score,
    /// and a lower time, or any time when none is saved, becomes the best. Otherwise the run failed
    /// and the score is set to 0. Either way the camera then heads to the end view.
    /// </summary>
    void EndGame()
    {
        if(GameModeManager.gameMode == GameModeManager.GameMode.Rush)
        {
            countSeconds = false;
            Destroy(rushLabel);
            bestScore = PlayerPrefs.GetFloat("BestRushScore");
            if (score == 0)
            {
                score = rushPassedTime;
                if(score < bestScore || bestScore == 0)
                {
                    bestScore = score;
                    PlayerPrefs.SetFloat("BestRushScore", bestScore);
                }
            }
            else
            {
                sounds[1].Play();
                score = 0;
            }
            Destroy(scoreLabel.gameObject);
            camEndOrthographicSize = 5.0f + (activeTile.position.y * 0.5f);
            gameIsRunning = false;
            camGameEndPosition = cam.position;
            camGUIEndPosition = new Vector3(cam.position.x, 11.0f + (activeTile.position.y * 2.0f/3.0f), cam.position.z);
            camIsLerping = true;
            camLerpProgress = 0;
        }
        else
        {
            sounds[1].Play();
            bestScore = 0;
            // Each mode keeps its own saved best. It is updated before the ratio below, so a new
            // record gives a ratio of 1.
            if(GameModeManager.gameMode == GameModeManager.GameMode.Classic)
            {
                bestScore = PlayerPrefs.GetInt("BestScore");
                if(score > bestScore)
                {
                    bestScore = score;
                    PlayerPrefs.SetInt("BestScore", (int)score);
                }
            }
            if (GameModeManager.gameMode == GameModeManager.GameMode.Fast)
            {
                bestScore = PlayerPrefs.GetInt("BestFastScore");
                if (score > bestScore)
                {
                    bestScore = score;
                    PlayerPrefs.SetInt("BestFastScore", (int)score);
                }
            }
            else if (GameModeManager.gameMode == GameModeManager.GameMode.Perfect)
            {
                bestScore = PlayerPrefs.GetInt("BestPerfectScore");
                if (score > bestScore)
                {
                    bestScore = score;
                    PlayerPrefs.SetInt("BestPerfectScore", (int)score);
                }
            }
            // A revive is offered once per round, when a video is ready or in the editor, and the
            // score is at least 10 or at least 75% of the best; best 20 and score 16 give 0.8, so
            // it is offered.
            float scoreRelation = score / bestScore;
            if ((Heyzap.HZIncentivizedAd.IsAvailable() || TapJoyVideoManager.IsReady() || Application.isEditor) && !didRespawn && ((scoreRelation >= 0.75f) || (score >= 10)))
            {
                // A ratio of exactly 1 means the score matched or set the best, so the prompt says
                // so.
                if (scoreRelation == 1)
                {
                    OfferRespawn(1);
                }
                else
                {
                    OfferRespawn();
                }
            }
            else
            {
                Destroy(scoreLabel.gameObject);
                camEndOrthographicSize = 5.0f + (activeTile.position.y * 0.5f);
                gameIsRunning = false;
                camGameEndPosition = cam.position;
                camGUIEndPosition = new Vector3(cam.position.x, 11.0f + (activeTile.position.y * 2.0f / 3.0f), cam.position.z);
                camIsLerping = true;
                camLerpProgress = 0;
                KHD.SingletonCrossSceneAutoCreate<KHD.FlurryAnalytics>.Instance.EndTimedEvent("GameDuration", null);
                KHD.SingletonCrossSceneAutoCreate<KHD.FlurryAnalytics>.Instance.LogEvent("UserDied");
            }
        }
    }

    /// <summary>
    /// Releases every tile to physics with a random sideways speed of up to 5 on x and z, and
    /// launches the first tile upward at ten times the score.
    /// </summary>
    public void DestructWorld()
    {
        for (int i = 0; i < allBlocks.Count; i++)
        {
            allBlocks[i].isKinematic = false;
            allBlocks[i].velocity = new Vector3(Random.Range(-5f, 5f),0,Random.Range(-5f,5f));
        }
        allBlocks[0].velocity = new Vector3(0, score * 10, 0);
    }

    /// <summary>
    /// Shows the revive prompt and starts its countdown; i == 1 swaps in the new-highscore text.
    /// </summary>
    void OfferRespawn(int i = 0)
    {
        reviveGUI.SetActive(true);
        StartCoroutine(WaitForRespawnResponse());
        if (i == 1)
        {
            reviveGUI.transform.FindChild("Label").GetComponent<TextMesh>().text = "That's a new highscore! \n Continue playing?";
        }
    }

    /// <summary>
    /// Fills the countdown bar at 0.3 per second, about 3.3 seconds, or until Respawn or
    /// CancelRespawn clears waitForRespawnAnswere. If no revive was granted by then, it blocks
    /// later Respawn calls, hides the prompt and runs the end-of-game camera.
    /// </summary>
    IEnumerator WaitForRespawnResponse()
    {
        Image loadingBar = GameObject.Find("Filler").GetComponent<Image>();
        Image loadingBarBackground = GameObject.Find("BarBackground").GetComponent<Image>();
        loadingBar.fillAmount = 0;
        float waitingProgress = 0;
        while (waitingProgress <= 1 && waitForRespawnAnswere)
        {
            waitingProgress += Time.deltaTime * 0.3f;
            loadingBar.fillAmount = waitingProgress;
            yield return new WaitForEndOfFrame();
        }
        if (!didRespawn)
        {
            allowRespawn = false;
            foreach (GameObject animationObject in GameObject.FindGameObjectsWithTag("GUIAnimation"))
            {
                animationObject.SendMessage("Hide", 0, SendMessageOptions.DontRequireReceiver);
            }
            loadingBar.CrossFadeAlpha(0.0f, 0.5f, true);
            loadingBarBackground.CrossFadeAlpha(0.0f, 0.5f, true);
            // Removal waits out the 0.5 second fade.
            Invoke("DestroyReviveGUI", 0.5f);
            Destroy(scoreLabel.gameObject);
            camEndOrthographicSize = 5.0f + (activeTile.position.y * 0.5f);
            gameIsRunning = false;
            camGameEndPosition = cam.position;
            camGUIEndPosition = new Vector3(cam.position.x, 11.0f + (activeTile.position.y * 2.0f / 3.0f), cam.position.z);
            camIsLerping = true;
            camLerpProgress = 0;
        }
    }

    /// <summary>
    /// Works once per round. It marks the revive as granted and stops the countdown before trying a
    /// video, so each failure path sets didRespawn back to false, letting the countdown coroutine
    /// end the round.
    /// </summary>
    public void Respawn()
    {
        if (allowRespawn)
        {
            allowRespawn = false;
            didRespawn = true;
            waitForRespawnAnswere = false;
            try
            {
                AdsCallback.caller = AdsCallback.Caller.Worldspawner;
                Heyzap.HZIncentivizedShowOptions hzShowOptions = new Heyzap.HZIncentivizedShowOptions();
                hzShowOptions.Tag = "Respawn";
                // The integer Random.Range excludes 11, so values 1 to 6 out of 1 to 10 pick the
                // first provider order, a 60% chance, and the rest pick the other.
                if (Random.Range(1, 11) < 7)
                {
                    if (TapJoyVideoManager.IsReady())
                    {
                        TapJoyVideoManager.ShowVideo();
                        KHD.SingletonCrossSceneAutoCreate<KHD.FlurryAnalytics>.Instance.LogEvent("VideoForRespawn");
                    }
                    else if (Heyzap.HZIncentivizedAd.IsAvailable(hzShowOptions.Tag))
                    {
                        Heyzap.HZIncentivizedAd.ShowWithOptions(hzShowOptions);
                        KHD.SingletonCrossSceneAutoCreate<KHD.FlurryAnalytics>.Instance.LogEvent("VideoForRespawn");
                    }
                    else
                    {
                        // No video is ready, so the timeout coroutine ends the round; the editor
                        // revives below.
                        didRespawn = Application.isEditor;
                    }
                }
                else
                {
                    if (Heyzap.HZIncentivizedAd.IsAvailable(hzShowOptions.Tag))
                    {
                        Heyzap.HZIncentivizedAd.ShowWithOptions(hzShowOptions);
                        KHD.SingletonCrossSceneAutoCreate<KHD.FlurryAnalytics>.Instance.LogEvent("VideoForRespawn");
                    }
                    else if (TapJoyVideoManager.IsReady())
                    {
                        TapJoyVideoManager.ShowVideo();
                        KHD.SingletonCrossSceneAutoCreate<KHD.FlurryAnalytics>.Instance.LogEvent("VideoForRespawn");
                    }
                    else
                    {
                        didRespawn = Application.isEditor;
                    }
                }
            }
            catch
            {
                // Any exception counts as no revive, and the countdown coroutine then ends the
                // round.
                didRespawn = false;
            }
            // In the editor the revive runs at once, without waiting for a video reward.
            if (Application.isEditor)
            {
                foreach (GameObject animationObject in GameObject.FindGameObjectsWithTag("GUIAnimation"))
                {
                    animationObject.SendMessage("Hide", 0, SendMessageOptions.DontRequireReceiver);
                }
                Image loadingBar = GameObject.Find("Filler").GetComponent<Image>();
                Image loadingBarBackground = GameObject.Find("BarBackground").GetComponent<Image>();
                Invoke("DestroyReviveGUI", 0.5f);
                loadingBar.CrossFadeAlpha(0.0f, 0.5f, true);
                loadingBarBackground.CrossFadeAlpha(0.0f, 0.5f, true);
                StartCoroutine(DoRespawn());
            }
        }
    }

    /// <summary>
    /// Over about one second, resizes the top tile to width 1.5, or in Perfect mode to 3 with its
    /// angle snapped to the nearest 45 plus a multiple of 90 (100 gives 135). It then saves the
    /// tile as the base and spawns the next one. EndGame left gameIsRunning set when it offered the
    /// revive, so play resumes.
    /// </summary>
    public IEnumerator DoRespawn()
    {
        float waitingProgress = 0;
        Vector3 startScale = activeTile.localScale;        
        Vector3 endScale = new Vector3(1.5f, tileHeight, 1.5f);
        Quaternion startRotation = activeTile.rotation;
        Quaternion endRotation = activeTile.rotation;        
        if (GameModeManager.gameMode == GameModeManager.GameMode.Perfect)
        {
            endScale = new Vector3(3, tileHeight, 3);
            Vector3 newEulerAngles = activeTile.eulerAngles;
            newEulerAngles = new Vector3(newEulerAngles.x, Mathf.Round((newEulerAngles.y - (45.0f)) / 90.0f) * 90.0f + 45.0f, newEulerAngles.z);
            endRotation = Quaternion.Euler(newEulerAngles);
        }
        while (waitingProgress <= 1)
        {
            activeTile.localScale = Vector3.Lerp(startScale, endScale, waitingProgress);
            activeTile.localRotation = Quaternion.Lerp(startRotation, endRotation, waitingProgress);
            waitingProgress += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        SaveLatestValues();
        SpawnTile();
    }

    /// <summary>
    /// Declining stops the countdown early; didRespawn is still false, so the coroutine then ends
    /// the round.
    /// </summary>
    public void CancelRespawn()
    {
        allowRespawn = false;
        waitForRespawnAnswere = false;
    }

    /// <summary>
    /// Called by name through Invoke after the prompt's fade.
    /// </summary>
    void DestroyReviveGUI()
    {
        Destroy(reviveGUI);
    }
}
