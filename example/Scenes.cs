/*
 * Register hands each scene path and its builder method to EngineHost.RegisterScene. The builders
 * make objects with Make and attach components with Add, which writes each named field by
 * reflection and throws MissingFieldException when a name matches no field, so the strings in the
 * Add calls must match the field names. Anything a field refers to is created before the Add that
 * stores it, and that fixes the order of the statements in each builder. Every builder calls Sound
 * first.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// The three scenes, built in code as Unity's loader would build them from the scene files: the
/// objects, their components, and the serialized fields filled by reflection. No art: sprites,
/// clips and materials are named placeholders.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // These paths are what LoadScene and the load command take, as in load Scenes/MainScene.
        EngineHost.RegisterScene("Scenes/TitleScene", TitleScene);
        EngineHost.RegisterScene("Scenes/MainScene", MainScene);
        EngineHost.RegisterScene("Scenes/ARScene", ARScene);
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, string tag = null, bool active = true)
    {
        var go = new GameObject(name);
        // The parent is set before localPosition, so x and y are relative to the parent; z is
        // always 0 here.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y);
        if (tag != null) go.tag = tag;
        // SetActive comes last, so an object made with active false is already inactive when its
        // components are added.
        go.SetActive(active);
        return go;
    }

    /// <summary>Adds a component and fills its fields, given as name, value pairs.</summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        // The fields array alternates names and values. An odd count makes fields[i + 1] throw
        // IndexOutOfRangeException, and a name that is not a string fails the cast.
        for (int i = 0; i < fields.Length; i += 2)
        {
            string name = (string)fields[i];
            // GetField on typeof(T) with these flags finds T's own private fields and any public
            // fields, but not private fields declared in a base class.
            FieldInfo f = typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? throw new System.MissingFieldException(typeof(T).Name, name);
            f.SetValue(c, fields[i + 1]);
        }
        return c;
    }

    /// <summary>
    /// Clip and Art make assets that carry only a name, which is what show prints for them.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };
    static Sprite Art(string name) => new Sprite { name = name };
    static Text Label(string name, Transform parent, string text = "", bool active = true) => Add<Text>(Make(name, parent, active: active), "text", text);
    static Button Btn(string name, Transform parent, bool active = true) => Add<Button>(Make(name, parent, active: active));

    static Camera MainCamera(float x, float y)
    {
        GameObject go = Make("Main Camera", null, x, y, "MainCamera");
        // Make sets only x and y, so z is set to -10 here. Camera.main, which the tap command
        // uses, looks for the MainCamera tag given above.
        go.transform.localPosition = new Vector3(x, y, -10);
        return Add<Camera>(go);
    }

    /// <summary>Every scene holds one first; a later one removes itself.</summary>
    static void Sound()
    {
        GameObject go = Make("SoundManager");
        // Each clip name is used twice, as the SoundManager field name and as the clip's own name:
        // coin fills the field coin with a clip named coin.
        var fields = new System.Collections.Generic.List<object>();
        foreach (string clip in new[] { "coin", "hit", "deathblast", "freezed", "shielded", "shieldoff", "blocked", "cow", "gameOverMusic", "titleMusic", "menuMusic", "gameMusic" })
            fields.AddRange(new object[] { clip, Clip(clip) });
        // soundSource gets a plain AudioSource and musicSource a second one with loop set; both
        // exist before SoundManager is added with references to them.
        fields.AddRange(new object[] { "soundSource", go.AddComponent<AudioSource>(), "musicSource", Add<AudioSource>(go, "loop", true) });
        Add<SoundManager>(go, fields.ToArray());
    }

    static void TitleScene()
    {
        Sound();
        GameObject centre = Make("Centre");
        // The camera, at (0, 2, -10), gets RotateCamera with Centre, at the origin, as its
        // rotationCenter.
        Add<RotateCamera>(MainCamera(0, 2).gameObject, "rotationCenter", centre.transform, "speed", 30f);
        Add<Spin>(Make("Spinner", null, 0, 3), "localAxis", Vector3.up, "turnDegPerSec", 360f);

        GameObject stars = Make("Stars");
        // Star i is placed at x = i - 2.5, so the four stars sit at -1.5, -0.5, 0.5 and 1.5,
        // centred on 0, at y 4.
        for (int i = 1; i <= 4; i++) Add<Image>(Make("Star " + i, stars.transform, i - 2.5f, 4));
        // StarsAnim goes on the parent Stars after its four Image children exist.
        Add<StarsAnim>(stars);

        GameObject cubeA = Make("CubeA", null, -3), cubeB = Make("CubeB", null, 3);
        // Basics on CubeA receives both cube transforms, while Sequences on Cube targets its own
        // transform.
        Add<Basics>(cubeA, "cubeA", cubeA.transform, "cubeB", cubeB.transform);
        GameObject cube = Make("Cube", null, 0, -2);
        Add<Sequences>(cube, "target", cube.transform);
    }

    static void MainScene()
    {
        Sound();
        // The walls at x -2.4 and 2.4 are passed as transforms to PixelSearch and GameManager, and
        // as GameObjects to CharacterControllerScript.
        GameObject left = Make("Left Wall", null, -2.4f), right = Make("Right Wall", null, 2.4f);
        Add<PixelSearch>(MainCamera(0, 0).gameObject, "target", left.transform, "target2", right.transform);
        GameObject game = Make("GameManager");
        GameObject canvas = Make("Canvas");
        Add<Canvas>(canvas);

        // Props and coins fall from the pools to the kill floor, 13 units at staticObstacleSpd.
        GameObject propPool = Make("Props Pool", canvas.transform, 0, 6.5f);
        GameObject coinPool = Make("Coin Pool", canvas.transform, 0, 6.5f);
        GameObject killFloor = Make("Kill Floor", null, 0, -6.5f);
        // The pools are made first because both this script and GameManager store them; the kill
        // floor's collider is 20 units wide and 0.5 high.
        Add<ObstacleKillAreaScript>(killFloor, "propPool", propPool.transform, "coinPool", coinPool.transform);
        Add<Collider2D>(killFloor, "size", new Vector2(20, 0.5f));

        // When its own speed is 0 or less, MoveDownScript divides the distance by
        // staticObstacleSpd times speedX, so a static prop falls the 13 units in 13 / (4 * 1) =
        // 3.25 seconds. Props tagged MovingProp use movingObstacleSpd, 15, instead.
        Add<GameManager>(game, "leftWall", left.transform, "rightWall", right.transform, "coinPool", coinPool.transform,
            "propPool", propPool.transform, "killFloor", killFloor.transform, "staticObstacleSpd", 4f, "staticStartSpd", 4f,
            "movingObstacleSpd", 15f, "playerBounds", 0.5f, "propBounds", 0.3f, "maxDelay", 0.5f, "curDelay", 2f,
            "startDelay", 2f, "coinsToHeal", 10f, "curCoins", 0.312f, "speedX", 1f);

        // The GUI, shown as on a new run.
        GameObject gui = Make("GUI", canvas.transform);
        Transform g = gui.transform;
        // btnStart and btnSoundOnOff start visible and btnMenu hidden; the other buttons are made
        // inline, inside their panels, in the GUIHandler call below.
        Button btnStart = Btn("btnStart", g), btnMenu = Btn("btnMenu", g, false), btnSound = Btn("btnSoundOnOff", g);
        Add<Image>(btnSound.gameObject);
        Text score = Label("txtCurrentScore", g, "0", false), timer = Label("txtTimer", g, "", false);
        // healthBar is active itself but sits in the inactive Health Bar Frame, so it stays hidden
        // until the frame is activated.
        Image healthBar = Add<Image>(Make("healthBar", Make("Health Bar Frame", g, active: false).transform));
        GameObject over = Make("panelGameOver", g, active: false), runtime = Make("panelRuntimeGUI", g, active: false);
        GameObject insta = Make("panelInstagram", g, active: false), menu = Make("panelMenu", g, active: false);
        GameObject agreements = Make("panelAgreements", g, active: false);
        Add<TextMeshScript>(Label("txtRules", agreements.transform).gameObject);
        Text final = Label("txtFinalScore", over.transform), instaScore = Label("txtInstaScore", insta.transform), hex = Label("txtHex", insta.transform);
        GameObject[] panels = new GameObject[3];
        string[] names = { "panelTutorLeft", "panelTutorRight", "panelHeal" };
        // Each of the three panels starts inactive and gets an Image and a child label named after
        // it; only the third, panelHeal, gets the other text.
        for (int i = 0; i < 3; i++)
        {
            panels[i] = Make(names[i], g, active: false);
            Add<Image>(panels[i]);
            Label(names[i] + " Text", panels[i].transform, i == 2 ? "+1 ЖИЗНЬ" : "НАЖИМАЙ СЮДА");
        }
        // The hand images sit inside the two tutorial panels, so they show and hide with them.
        GameObject handLeft = Make("imgHandLeft", panels[0].transform), handRight = Make("imgHandRight", panels[1].transform);
        Add<Image>(handLeft);
        Add<Image>(handRight);
        // NativeShare is added straight onto GUI. btnRetry, btnShare and btnRules are created
        // inside panelGameOver, and btnContinue and btnExit inside panelMenu, as the arguments are
        // evaluated.
        Add<GUIHandler>(gui, "btnRetry", Btn("btnRetry", over.transform), "btnShare", Btn("btnShare", over.transform),
            "btnStart", btnStart, "btnMenu", btnMenu, "btnContinue", Btn("btnContinue", menu.transform),
            "btnExit", Btn("btnExit", menu.transform), "btnRules", Btn("btnRules", over.transform),
            "btnSoundOnOff", btnSound, "btnExitAgreements", Btn("btnExitAgreements", agreements.transform),
            "txtCurrentScore", score, "txtTimer", timer, "ns", gui.AddComponent<NativeShare>(), "healthBar", healthBar,
            "imgsoundOFF", Art("soundOFF"), "imgsoundON", Art("soundON"), "panelGameOver", over, "panelRuntimeGUI", runtime,
            "panelInstagram", insta, "panelMenu", menu, "panelTutorLeft", panels[0], "panelTutorRight", panels[1],
            "imgHandLeft", handLeft, "imgHandRight", handRight, "panelAgreements", agreements, "panelHeal", panels[2]);

        // The player sits in a layer of small units, so its shakes (20 to 40) stay between the walls.
        GameObject layer = Make("Player Layer");
        layer.transform.localScale = Vector3.one * 0.01f;
        GameObject start = Make("Player Start", null, 0, -3);
        GameObject player = Make("Player", layer.transform);
        // The position is set in world space after the parent. With the layer at the origin scaled
        // by 0.01, the Player's local position becomes (0, -300, 0), so it stays at Player Start's
        // (0, -3).
        player.transform.position = start.transform.position;
        GameObject aura = Make("Shield Aura", player.transform, active: false);
        Add<Image>(aura);
        Add<Image>(Make("Aura Ring 1", aura.transform));
        Add<Image>(Make("Aura Ring 2", aura.transform));
        Add<ShieldAnim>(aura);
        Add<ParticleSystem>(Make("Player Particles", player.transform));
        // The text and panel fields receive the same objects given to GUIHandler, so both scripts
        // hold references to one set of labels and the same game-over panel.
        Add<PlayerData>(player, "health", 12, "max_health", 12, "speed", 2f, "startspeed", 2f, "coins", 0.2f, "score", 0.3f,
            "txtCurrentScore", score, "txtFinalScore", final, "txtInstaScore", instaScore, "txtHex", hex,
            "freezed", true, "dead", true, "playerDeadGUI", over, "shieldAura", aura, "playerStartPos", start.transform);
        Add<CharacterControllerScript>(player, "speed", 0.05f, "rightWall", right, "lefttWall", left, "rocketbound", 0.5f);
        Add<ObstaclesAndBonus>(player, "coinPool", coinPool.transform);
        Add<Animator>(player);
        Add<CharacterController>(player);
        Add<Rigidbody2D>(player);
        Add<Collider2D>(player, "size", new Vector2(0.6f, 0.8f));
        Add<SpriteRenderer>(player);

        foreach (string prop in new[] { "Health Kit", "Obstacle", "Hole", "Shield", "Meteor", "Comet", "Allien" })
        {
            // Meteor, Comet and Allien are tagged MovingProp, which MoveDownScript checks to
            // choose movingObstacleSpd; the rest are StaticProp, and all start inactive in the
            // pool.
            GameObject p = Make(prop, propPool.transform, tag: prop == "Meteor" || prop == "Comet" || prop == "Allien" ? "MovingProp" : "StaticProp", active: false);
            Falling(p, 0.6f);
            // Only props get OnTriggerKillCoin; the coins below get none.
            Add<OnTriggerKillCoin>(p);
        }
        // Six coins tagged Coin, with smaller 0.4 colliders, start inactive in the coin pool.
        for (int i = 1; i <= 6; i++) Falling(Make("Coin " + i, coinPool.transform, tag: "Coin", active: false), 0.4f);
        // The pool handlers are added after their children exist, and the comet, cow and meteor
        // start and end points hang under Canvas.
        Add<CoinPoolHandler>(coinPool);
        Add<SpawningPoolHandler>(propPool, "cometStart", Make("Comet Start", canvas.transform, -3.5f, 6.5f).transform,
            "cometEnd", Make("Comet End", canvas.transform, 3f, -6.5f).transform,
            "cowStart", Make("Cow Start", canvas.transform, -3.5f, 3f).transform,
            "cowEnd", Make("Cow End", canvas.transform, 3.5f, -6.5f).transform,
            "metStart", Make("Meteor Start", canvas.transform, 3.5f, 6.5f).transform,
            "metEnd", Make("Meteor End", canvas.transform, -2f, -6.5f).transform);

        GameObject backgrounds = Make("Backgrounds", canvas.transform);
        var images = new Image[3];
        // The backgrounds are stacked 1075 units apart, at y -1000, 75 and 1150.
        for (int i = 0; i < 3; i++) images[i] = Add<Image>(Make("Background " + (i + 1), backgrounds.transform, 0, -1000 + 1075 * i));
        Add<ImageScroller>(backgrounds, "images", images, "parallaxVar", 1f);
        // Sky's Material is the one value that show prints with its mainTextureOffset.
        Add<ScrollMaterial>(Make("Sky", canvas.transform), "mat", new Material { name = "Sky" }, "parallaxvar", 15f);

        Add<LevelManagerScript>(Make("Level Manager", canvas.transform), "coolDown", 5f, "deltaSpawn", -0.05f, "deltaSpeed", 1f, "timeScale", 1f);
        Add<ScoreManager>(Make("Score Manager", canvas.transform), "coolDown", 0.2f);
        Add<SpeedHackScript>(Make("Speed Hack", canvas.transform));
        GameObject fps = Make("FPS", canvas.transform);
        Add<FPSDisplay>(fps, "spawningPool", propPool, "txtLabel", Label("FPS Label", fps.transform));
    }

    static void Falling(GameObject go, float size)
    {
        // Each pooled object gets a mover, a square collider of the given size, a SpriteRenderer
        // and a child particle system named after it, as in Coin 1 Particles.
        Add<MoveDownScript>(go);
        Add<Collider2D>(go, "size", new Vector2(size, size));
        Add<SpriteRenderer>(go);
        Add<ParticleSystem>(Make(go.name + " Particles", go.transform));
    }

    static void ARScene()
    {
        Sound();
        MainCamera(0, 0);
        GameObject mask = Make("AR Mask");
        Add<Image>(mask);
        Add<ARMaskAnimation>(mask);

        // The rocket waits below the picture and the button above it.
        GameObject target = Make("Image Target");
        // Rocket sits 6 units below and Button 6 above the target's origin, and Button carries the
        // tag button.
        GameObject rocket = Make("Rocket", target.transform, 0, -6), button = Make("Button", target.transform, 0, 6, "button");
        // Each gets a Renderer and a Collider, sized 1 by 3 by 1 for the rocket and 2 by 1 by 1
        // for the button.
        foreach ((GameObject go, Vector3 size) in new[] { (rocket, new Vector3(1, 3, 1)), (button, new Vector3(2, 1, 1)) })
        {
            Add<Renderer>(go);
            Add<Collider>(go, "size", size);
        }
        // The local function adds each particle system on a new child of the target.
        ParticleSystem Particles(string name) => Add<ParticleSystem>(Make(name, target.transform));
        // The sound button sits at the root, outside Image Target.
        GameObject sound = Make("btnSoundOnOff");
        Add<Image>(sound);
        // This TrackableBehaviour is what the track command finds and sets.
        Add<TrackableBehaviour>(target);
        Add<CustomImageTargetHandler>(target);
        // The rocket's parts are children of the target, so they move with it; _btnClose is made
        // at the root with no parent.
        Add<RocketTellanor3D>(target, "_raketa", rocket.transform, "_button", button.transform,
            "_portal", new[] { Particles("Portal 1"), Particles("Portal 2") }, "_fire", Particles("Fire"), "_smoke", Particles("Smoke"),
            "_clickEff", Particles("Click Effect"), "_buttonEffect", Make("Button Effect", target.transform),
            "imgsoundOFF", Art("soundOFF"), "imgsoundON", Art("soundON"), "_aPrep", Clip("prep"), "_aLaunch", Clip("launch"),
            "_aButton", Clip("button"), "_aWaitForPress", Clip("wait for press"), "_aPress", Clip("press"),
            "_arMaskLayer", mask, "_btnClose", Btn("btnClose", null), "btnSoundOnOff", Add<Button>(sound));
    }
}
