/*
 * Builds scene 0 by creating every object and script and setting the fields a scene file would
 * set. This runs inside Engine.Build, which holds the scripts asleep, so Awake and OnEnable run
 * only after all the wiring is done. Register makes the kept thanks prefab and adds Build as the
 * builder that LoadScene calls on every load of index 0. Each build replaces the static references
 * that Host reads and refills the buttons table, pairing every button object with the action its
 * command runs. Obstacles, diamonds and the finish line are built as inactive root templates, so
 * they stay out of play until copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0 and its prefabs, built from the game's scripts and wired as the scene file would wire
/// them. Art is blank: images, textures and sprites are empty objects.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The scene's buttons by command; a command presses the first of its buttons on screen.
    /// </summary>
    public static readonly Dictionary<string, List<(GameObject button, Action click)>> buttons = new Dictionary<string, List<(GameObject, Action)>>();
    /// <summary>
    /// These references point into the latest build and are replaced by each reload; Host reads
    /// them after every command.
    /// </summary>
    public static Variables variables;
    public static ScoreSystem score;
    public static GameObject ball, startScreen, gameCanvas, shadow, pauseMenu, continueOffer, endMenu, shop;
    public static LineRenderer trail;
    public static ColorManager colors;
    public static SkinPreview preview;
    public static SkinUnlocking[] locks;
    /// <summary>
    /// Built once by Register and kept across loads, so every new ads script of a rebuilt scene
    /// gets the same prefab.
    /// </summary>
    static GameObject thanks;

    /// <summary>
    /// Registers the builder of scene 0 with the prefab that the persisting ads manager keeps.
    /// </summary>
    public static void Register()
    {
        // Inactive, so Engine.Active and thus Host's popup count ignore the prefab itself and see
        // only its active copies.
        thanks = Obj("ThanksForAd", null, false);
        thanks.AddComponent<SelfDisable>();
        UnityEngine.Object.DontDestroyOnLoad(thanks);
        // Build becomes index 0 only when the list is empty, as after Engine.Reset.
        UnityEngine.SceneManagement.SceneManager.scenes.Add(Build);
    }

    static void Build()
    {
        // A reload has destroyed the old buttons, so their entries must go before new ones are
        // registered.
        buttons.Clear();
        // Scripts added here stay asleep because Engine.Build has set loading; every field
        // assigned below is therefore in place before any Awake or OnEnable.
        var ads = Add<GoogleMobileAdsScript>("Ads", null);
        ads.thanksForAd = thanks;
        Add<GooglePlayGamesServicesScript>("GamesServices", null);
        var load = Add<SceneLoad>("SceneLoad", null);
        variables = Add<Variables>("Variables", null);
        colors = Add<ColorManager>("ColorManager", null);
        var camera = Add<Animator>("Main Camera", null);

        // The course, started by Play: the player root, the ball with its fragments and trail, the
        // score and the spawner ahead.
        var game = Obj("Game", null, false);
        var kinematics = Add<PlayerKinematics>("PlayerRoot", game);
        ball = Obj("Player", kinematics.gameObject);
        // The ball sits at local z -10 under the player root, behind the spawner at z 20; Contact
        // compares world z against this.
        ball.transform.localPosition = new Vector3(0f, 0.375f, -10f);
        var events = ball.AddComponent<PlayerEvents>();
        ball.AddComponent<Rigidbody>();
        events.wholeSphere = Obj("WholeSphere", ball);
        events.partedSphere = Obj("PartedSphere", ball, false);
        // Twelve fragments, each with its own collider and body, under the inactive parted sphere.
        events.meshes = Enumerable.Range(0, 12).Select(i => Obj("Fragment" + i, events.partedSphere)).ToArray();
        foreach (GameObject fragment in events.meshes)
        {
            fragment.AddComponent<MeshCollider>();
            fragment.AddComponent<Rigidbody>();
        }
        var line = Add<LineScript>("Trail", ball);
        trail = line.gameObject.AddComponent<LineRenderer>();
        line.player = ball;
        line.variables = variables.gameObject;
        line.lifetime = 1f;
        line.minVertexDist = 0.5f;
        score = Add<ScoreSystem>("ScoreSystem", game);
        var spawning = Add<Spawning>("Spawner", game);
        spawning.transform.localPosition = new Vector3(0f, 0f, 20f);

        var ui = Obj("Canvas", null);
        startScreen = Obj("StartScreen", ui);
        gameCanvas = Obj("GameCanvas", ui, false);
        gameCanvas.AddComponent<OnGameCanvasShown>();
        shadow = Obj("Shadow", ui, false);
        shop = Obj("Shop", ui, false);
        shop.AddComponent<OnShopBannerController>();

        // The start screen.
        var play = Button("play", startScreen, () =>
        {
            gameCanvas.SetActive(true);
            game.SetActive(true);
            startScreen.SetActive(false);
        });
        var shopButton = Button("shop", startScreen, () => shop.SetActive(true));
        var vibro = Check("Vibro");
        var destruct = Check("Destruct");
        SoundButton sound = null;
        // The variable is declared before the lambda that uses it; the lambda reads it only on a
        // click, after the assignment has run. Pauser, diamondAd and the check boxes use the same
        // pattern.
        sound = Button("toggle Music", startScreen, () => sound.ChangeStatus()).AddComponent<SoundButton>();
        sound.soundOn = Obj("SoundOn", sound.gameObject);
        sound.soundOff = Obj("SoundOff", sound.gameObject);
        var leaders = Add<LeadersAchievements>("LeadersAchievements", startScreen);
        Button("achievements", leaders.gameObject, leaders.showAchievements);
        Button("leaderboard", leaders.gameObject, leaders.showLeaderboard);
        var title = Text("Title", startScreen);
        var titleShadow = Text("TitleShadow", startScreen);

        // The game canvas.
        var scoreText = Text("Score", gameCanvas);
        score.scoreText = scoreText;
        score.scoreShadow = Text("ScoreShadow", gameCanvas);
        score.highScoreText = Text("Best", gameCanvas);
        score.highScoreShadow = Text("BestShadow", gameCanvas);
        score.leftLevel = Text("LevelLeft", gameCanvas);
        score.rightLevel = Text("LevelRight", gameCanvas);
        score.progress = Add<RectTransform>("Progress", gameCanvas);
        score.progressShadow = Add<RectTransform>("ProgressShadow", gameCanvas);
        score.variables = variables;
        var levelBar = Add<Animator>("LevelBar", gameCanvas);
        var progressBar = score.progress.gameObject.AddComponent<Animator>();
        var scoreAnimator = scoreText.gameObject.AddComponent<Animator>();
        var touchToStart = Text("TouchToStart", gameCanvas);
        Pauser pauser = null;
        // The command is pause, but the object is named PauseButton.
        var pauseButton = Button("pause", gameCanvas, () => pauser.MouseClicked(), "PauseButton");
        pauser = pauseButton.AddComponent<Pauser>();
        pauser.pauseObject = Obj("PauseIcon", pauseButton);
        pauser.playObject = Obj("PlayIcon", pauseButton);

        // The shadow overlay with the pause menu, the continue offer and the end menu.
        pauseMenu = Obj("PauseMenu", shadow);
        continueOffer = Obj("ContinueOffer", shadow, false);
        endMenu = Obj("EndMenu", shadow, false);
        // A second pause button; both call MouseClicked. Press takes the first one on screen in
        // registration order, so the game canvas button wins when both are shown.
        var resume = Button("pause", pauseMenu, pauser.MouseClicked, "Resume");
        // The pause menu's menu button is registered before the end menu's, which Press finds only
        // while the pause menu is hidden.
        var toMenu = Button("menu", pauseMenu, pauser.exitToMenu);
        Button("quit", pauseMenu, pauser.exitGame);
        var offer = continueOffer.AddComponent<ContinueScript>();
        var continueButton = Button("continue", continueOffer, events.ContinueGame);
        // Hidden at build, so the continue offer first shows without a way to decline.
        offer.noThanks = Button("nothanks", continueOffer, events.showEndGame);
        offer.noThanks.SetActive(false);
        // The restart button calls a Restarter that sits on its own object under the end menu.
        var restart = Button("restart", endMenu, Add<Restarter>("Restarter", endMenu).restartGame);
        Button("menu", endMenu, pauser.exitToMenu);

        // The shop.
        var diamonds = Add<Diamonds>("DiamondsShop", shop);
        diamonds.blue = Text("Blue", diamonds.gameObject).gameObject;
        diamonds.red = Text("Red", diamonds.gameObject).gameObject;
        // One lock per skin index 0 to 11, matching the twelve entries Many builds for the colour
        // lists.
        locks = Enumerable.Range(0, 12).Select(i => Add<SkinUnlocking>("Lock" + i, shop)).ToArray();
        for (int i = 0; i < 12; i++)
        {
            locks[i].colorIndex = i;
        }
        // Skins 0 and 2 are open from the start; skins 1, 5 and 11, which have no price either,
        // open at levels.
        foreach (var (skin, level) in new[] { (0, 1), (2, 1), (1, 30), (5, 90), (11, 150) })
        {
            locks[skin].checkLevel = true;
            locks[skin].level = level;
        }
        // Inactive until something shows it.
        preview = Add<SkinPreview>("Preview", shop, false);
        preview.images = Many(() => new Sprite());
        preview.locks = locks;
        preview.previewWindow = Img(Obj("Window", preview.gameObject));
        preview.button = Button("buy", preview.gameObject, preview.buySkin);
        preview.redDiamonds = Obj("RedIcon", preview.gameObject);
        preview.blueDiamonds = Obj("BlueIcon", preview.gameObject);
        preview.priceText = Text("Price", preview.gameObject);
        preview.notEnough = Obj("NotEnough", preview.gameObject, false);
        preview.diamondText = diamonds;
        GameObject diamondAd = null;
        // The button passes its own object to the ad script, which is attached on the next line,
        // before any click can happen.
        diamondAd = Button("diamondad", shop, () => diamondAd.GetComponent<DiamondVideoScript>().showDiamondAd(diamondAd));
        diamondAd.AddComponent<DiamondVideoScript>();
        diamondAd.AddComponent<CheckForDiamondAd>();
        Obj("NoAdsOffer", shop).AddComponent<CheckNoAds>();
        Button("close", shop, () => shop.SetActive(false));

        // Skins on everything that takes the skin's colours.
        colors.buttonBigResume = Img(resume);
        colors.buttonBigReturn = Img(toMenu);
        colors.buttonBigContinue = Img(continueButton);
        colors.buttonBigPlay = Img(play);
        colors.buttonBigRestart = Img(restart);
        colors.buttonMediumDiamonds = Img(diamondAd);
        colors.buttonSmallPlay = Img(pauser.playObject);
        colors.buttonSmallPause = Img(pauser.pauseObject);
        colors.buttonSmallShop = Img(shopButton);
        colors.levelForm = Img(Obj("LevelForm", gameCanvas));
        colors.levelFormShadow = Img(Obj("LevelFormShadow", gameCanvas));
        colors.levelColor = Img(levelBar.gameObject);
        colors.levelColorShadow = Img(Obj("LevelColorShadow", gameCanvas));
        // The buy button's image is the one coloured as the yes button.
        colors.buttonYes = Img(preview.button);
        colors.timer = Img(Obj("Timer", continueOffer));
        colors.scoreText = scoreText;
        colors.scoreTextShadow = score.scoreShadow;
        colors.soundButton = sound;
        colors.touchToStartText = touchToStart;
        colors.swipingHand = Img(Obj("SwipingHand", touchToStart.gameObject));
        colors.playerMaterial = new Material();
        colors.obstacleMaterial = new Material();
        colors.groundMaterial = new Material();
        colors.playerTextures = Many(() => new Texture());
        colors.obstacleTextures = Many(() => new Texture());
        colors.groundTextures = Many(() => new Texture());
        colors.backgrounds = Many(() => Obj("Background", null, false));
        colors.line = trail;
        // Both trees are roots outside the canvas and stay active.
        colors.trees = new[] { Add<SpriteRenderer>("TreeLeft", null), Add<SpriteRenderer>("TreeRight", null) };
        colors.treeSprites = Many(() => new Sprite());
        // Twelve inactive markers under the shop, one per skin.
        colors.chosens = Enumerable.Range(0, 12).Select(i => Obj("Chosen" + i, shop, false)).ToArray();
        colors.ballyText = title;
        colors.ballyShadow = titleShadow;

        // What the scripts reach of each other.
        load.canvas = gameCanvas;
        load.canvasPreGame = startScreen;
        load.whatStartsGame = game;
        kinematics.pauser = pauseButton;
        kinematics.shadow = shadow;
        kinematics.variables = variables;
        kinematics.touchToStart = touchToStart.gameObject;
        kinematics.scoreSys = score;
        events.shadow = shadow;
        events.mainPauseMenu = pauseMenu;
        events.endGameMenu = endMenu;
        events.continueGameMenu = continueOffer;
        events.pauser = pauseButton;
        events.variables = variables;
        events.line = line.gameObject;
        events.scoreSys = score;
        events.levelBar = levelBar;
        events.score = scoreAnimator;
        events.mainCamera = camera;
        events.ads = ads;
        events.touchToStart = touchToStart.gameObject;
        events.playerKinematics = kinematics;
        pauser.player = ball;
        pauser.shadow = shadow;
        pauser.mainPauseMenu = pauseMenu;
        pauser.endGameMenu = endMenu;
        pauser.scoreSys = score;
        offer.endGameMenu = endMenu;
        offer.levelBar = levelBar;
        offer.score = scoreAnimator;
        offer.continueButton = continueButton.GetComponent<Animator>();
        offer.progressBar = progressBar;
        offer.ads = ads;
        spawning.movable = ball;
        spawning.scoring = score.gameObject;
        spawning.variables = variables.gameObject;
        // Fifteen obstacle templates, indices 0 to 14, each an inactive root.
        spawning.obstacles = Enumerable.Range(0, 15).Select(ObstaclePrefab).ToArray();
        // The lone diamond template is an inactive root at local z 0 with the red tag.
        spawning.diamondObstacle = Diamond(null, "CollectableRed", 0f, false);
        spawning.finishLine = FinishPrefab();

        // Registers the command "toggle " plus the key, so Check("Vibro") answers "toggle Vibro";
        // the key is also stored for the box's own use.
        CheckBox Check(string key)
        {
            CheckBox box = null;
            box = Button("toggle " + key, startScreen, () => box.ChangeStatus()).AddComponent<CheckBox>();
            box.key = key;
            box.slider = Add<Animator>("Slider", box.gameObject);
            return box;
        }
    }

    /// <summary>
    /// An obstacle: four animated parts, three hidden diamonds, the collider that ends the run
    /// inside a rotatable part, and the marker of its start.
    /// </summary>
    static GameObject ObstaclePrefab(int index)
    {
        // An inactive root, so neither this template nor its colliders take part in play. It is
        // not kept, so a reload destroys it and builds it again.
        var root = Obj("Obstacle" + index, null, false);
        var obstacle = root.AddComponent<Obstacle>();
        obstacle.variables = variables.gameObject;
        obstacle.movable = ball;
        obstacle.scoring = score.gameObject;
        obstacle.animators = Enumerable.Range(0, 4).Select(j => Add<Animator>("Part" + j, root)).ToArray();
        // Tags alternate by index plus part: obstacle 0 gets red, blue, red, and obstacle 1 gets
        // blue, red, blue, at local z 1, 2 and 3, all hidden.
        obstacle.collectables = Enumerable.Range(0, 3).Select(j => Diamond(root, (index + j) % 2 == 0 ? "CollectableRed" : "CollectableBlue", 1f + j, false)).ToArray();
        obstacle.rotatable = Obj("Rotatable", root);
        var hit = Obj("Collider", obstacle.rotatable);
        // The tag that the hit command looks for; only active copies can be found.
        hit.tag = "EndGame";
        hit.AddComponent<Collider>();
        // Lets contact code reach the obstacle script from the collider nested in the rotatable
        // part.
        hit.AddComponent<CollidersLinkToObstacle>().obstacle = obstacle;
        obstacle.startOfObstacle = Obj("StartOfObstacle", root);
        return root;
    }

    /// <summary>
    /// The finish line: six red diamonds, six hidden blue ones, the level label and the collider
    /// that finishes the level.
    /// </summary>
    static GameObject FinishPrefab()
    {
        var root = Obj("FinishLine", null, false);
        root.AddComponent<Moving>();
        var finish = root.AddComponent<LevelFinish>();
        // Six red diamonds start shown and six blue ones hidden, all at local z 1.
        finish.collectablesRed = Enumerable.Range(0, 6).Select(j => Diamond(root, "CollectableRed", 1f, true)).ToArray();
        finish.collectablesBlue = Enumerable.Range(0, 6).Select(j => Diamond(root, "CollectableBlue", 1f, false)).ToArray();
        finish.levelLable = Add<TextMeshPro>("Label", root);
        finish.startOfFinish = Obj("StartOfFinish", root);
        var line = Obj("Finish", root);
        // The tag that the finish command looks for.
        line.tag = "Finish";
        line.AddComponent<Collider>();
        return root;
    }

    /// <summary>
    /// Name and tag are the same string; the diamond sits 0.5 above its parent at the given local
    /// z.
    /// </summary>
    static GameObject Diamond(GameObject parent, string tag, float z, bool active)
    {
        var diamond = Obj(tag, parent, active);
        diamond.transform.localPosition = new Vector3(0f, 0.5f, z);
        diamond.tag = tag;
        diamond.AddComponent<Collider>();
        return diamond;
    }

    /// <summary>
    /// A null parent leaves the object a root. SetActive during a build only sets the flag, because
    /// loading holds back the callbacks.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, bool active = true)
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent?.transform;
        obj.SetActive(active);
        return obj;
    }

    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new()
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    static TextMeshProUGUI Text(string name, GameObject parent)
    {
        return Add<TextMeshProUGUI>(name, parent);
    }

    static Image Img(GameObject obj)
    {
        // Reuses an existing Image, so calling this again on a button returns the image Button
        // added rather than a second one.
        return obj.GetComponent<Image>() ?? obj.AddComponent<Image>();
    }

    /// <summary>
    /// One for each of the 12 skins.
    /// </summary>
    static T[] Many<T>(Func<T> make)
    {
        // Calls make twelve times, giving twelve separate objects, not one object shared twelve
        // times.
        return Enumerable.Range(0, 12).Select(i => make()).ToArray();
    }

    /// <summary>
    /// A button with its press animation; the command presses it.
    /// </summary>
    static GameObject Button(string command, GameObject parent, Action click, string name = null)
    {
        // The object name defaults to the command. Registration order within a command decides
        // which button Press finds first.
        var button = Obj(name ?? command, parent);
        Img(button);
        button.AddComponent<Animator>();
        button.AddComponent<TouchAnimButton>();
        if (!buttons.ContainsKey(command))
        {
            buttons[command] = new List<(GameObject, Action)>();
        }
        buttons[command].Add((button, click));
        return button;
    }
}
