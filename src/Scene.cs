/*
 * Builds the game's scene in code and starts it. Host.Reset first empties the previous run; then
 * objects are created with their controllers in a fixed order and wired through their public
 * fields, and Fill gives every field still null objects or placeholders of its own by reflection.
 * Layout then reparents the UI objects that Fill made, found by name. Last, Host.Load runs Awake
 * on the active behaviours in creation order, and Host.Frame runs one frame. Creation order
 * matters, because it is the Awake order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Spriter2UnityDX;
using UnityEngine;
using UnityEngine.UI;

// The game's scene, built as Unity loads it: the game objects with the game's own components and the
// fields that the scene sets (art and sounds are blank placeholders), then Awake on each and a first frame
public static class Scene
{
    // LanguageController's strings files, in the order of its switch
    private static readonly string[] Languages = { "en", "sk", "cs", "es", "pt", "it", "no", "ro", "de" };

    // The sprite renderers of the bunny that the scripts look for by name
    private static readonly string[] BunnySprites = { "front_body", "front_left_cheek_000", "front_right_cheek_000", "front_left_ear_000", "front_right_ear_000", "front_left_hand_000", "front_right_hand_000", "tail" };

    // The images of the continue screen's bunny
    private static readonly string[] ContinueBunnyImages = { "bunny-body-one", "bunny-hand", "bunny-ear-front", "bunny-ear-back", "bunny-cheek" };

    // The music sources, by the index that MusicController plays
    private static readonly string[] Music = { "menu", "run", "bull", "speed", "underground", "scary", "wheel" };

    // How long the arrays are that the scripts index, where not six (the colours, ears, tails and customize animators)
    private static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
    {
        { "scoreTexts", 2 }, { "bestScoreTexts", 2 }, { "gamesPlayedTexts", 2 }, { "GPSStatusText", 3 },
        { "powerUpSprites", 4 }, { "powerUpStackSprites", 3 }, { "powerUpStackButtons", 3 }, { "soundSprites", 2 },
        { "musicSprites", 2 }, { "tutorialSprites", 2 }, { "crossGameSprites", 11 }, { "images", 0 }
    };

    // Where the UI's texts and buttons stand: a parent, then what stands in it
    private static readonly string[] Layout =
    {
        "menuUI menuPlayGameText bestScoreTexts[0] gamesPlayedTexts[0] GPSStatusText[0]",
        "introUI skipIntroButton",
        "skipIntroButton introSkipText",
        "gameUI scoreRoseObject egoText tutorialInGameText pauseButton powerUpButton powerUpStackButtons[0] powerUpStackButtons[1] powerUpStackButtons[2] distanceWarning powerUpTimerRect",
        "scoreRoseObject scoreTexts[0]",
        "missionsUI missionText",
        "continueUI continueTimerText continueText continueNoThanksText rewardBonusContinueText",
        "statsUI scoreTexts[1] newRecordText bestScoreTexts[1] gamesPlayedTexts[1] GPSStatusText[2] statsScoreText statsShareScoreText statsInviteFriendText statsRestartText statsGoToMenuText",
        "pauseUI GPSStatusText[1] pauseText pauseHighscoreText pauseAchievementsText pauseCustomizeText pauseGoToMenuText pauseRestartText pauseResumeText",
        "settingsUI soundText musicText tutorialText languageText settingsText settingsShareGameText settingsPlayMoreText soundImage musicImage tutorialImage",
        "quitUI crossGameText crossGameImage quitCrossPromoText quitText quitRateText quitQuitText",
        "customizeUI customizeEarsText customizeTailText customizeColorText",
        "rewardUI rewardText rewardMotivationText rewardSpinText rewardBonusText rewardNoThanksButton",
        "rewardNoThanksButton rewardNoThanksText"
    };

    public static void Build()
    {
        Host.Reset();
        // The seed comes from OLEBUNNY_SEED when that parses as an int, else 1, so the same seed
        // repeats the bulls' placements and every other random draw.
        UnityEngine.Random.InitState(int.TryParse(Environment.GetEnvironmentVariable("OLEBUNNY_SEED"), out int seed) ? seed : 1);

        // GamePreferences first: LanguageController and PlayServicesController read it in their Awake
        Add<GamePreferences>("GamePreferences");
        // One TextAsset per language, in the order of Languages, read from the embedded resources
        // strings_<code>.xml.
        Add<LanguageController>("LanguageController").stringsXmls = Languages.Select(l => new TextAsset(Strings(l))).ToArray();
        // These get no fields filled; each sits alone on an object named after its type, and this
        // order is their Awake order in Host.Load.
        foreach (Type type in new[] { typeof(PlayServicesController), typeof(GameController), typeof(MissionController), typeof(EgoController), typeof(AdsVideoController), typeof(FacebookController), typeof(TwitterController), typeof(FirebaseInviteController), typeof(PowerUpTimerController) })
        {
            new GameObject(type.Name).AddComponent(type);
        }

        SoundController sound = Add<SoundController>("SoundController");
        foreach (FieldInfo field in typeof(SoundController).GetFields().Where(f => f.FieldType == typeof(AudioClip[])))
        {
            // introAudioClips holds a clip for each of IntroSounds
            string sounds = char.ToUpper(field.Name[0]) + field.Name.Substring(1).Replace("AudioClips", "Sounds");
            // The array gets one clip per name of the nested enum, each named after its member, so
            // indexing by the enum's value finds that sound's clip.
            field.SetValue(sound, Enum.GetNames(typeof(SoundController).GetNestedType(sounds)).Select(n => new AudioClip { name = n }).ToArray());
        }
        // Runs after the clip arrays are set, so Fill leaves those alone and fills only the fields
        // still null.
        Fill(sound);
        MusicController music = Add<MusicController>("MusicController");
        // Seven sources, one per Music entry, each on its own child of the MusicController object.
        music.musicSources = Music.Select(m => Add<AudioSource>(m, music.transform)).ToArray();

        // The bunny: its two dust particle systems first among its particle systems, its collider on a child
        GameObject bunny = new GameObject("Bunny");
        Add<ParticleSystem>("dust", bunny.transform);
        Add<ParticleSystem>("dust_underground", bunny.transform);
        // Run is the entry state. From any state, the int powerup at 2 leads to Pre-Ground, and
        // isDie leads to End_Roll.
        GameObject spriter = Spriter(bunny.transform, "Run", ("*", "powerup=2", "Pre-Ground"), ("*", "isDie", "End_Roll"));
        spriter.AddComponent<EntityRenderer>();
        // The collider sits on the child that carries ColliderController, which is what
        // BullController.OnTriggerEnter2D looks for before playing the hit sound.
        Add<ColliderController>("collider", bunny.transform).gameObject.AddComponent<Collider2D>();
        BunnyController bunnyController = bunny.AddComponent<BunnyController>();
        bunnyController.spriterObject = spriter;
        bunnyController.boundsSpriteRenderer = spriter.GetComponent<SpriteRenderer>();
        // Fill comes after the two assignments above, so it leaves spriterObject and
        // boundsSpriteRenderer as set.
        Fill(bunnyController);

        // This becomes Camera.main, the first Camera added since Reset.
        Camera camera = Add<Camera>("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        CameraController cameraController = camera.gameObject.AddComponent<CameraController>();
        cameraController.cam = camera;
        cameraController.followObject = bunny;

        // The rose stands at (2, 22); the compass targets it below.
        GameObject rose = Piece<RoseController>("Rose", "Rose", 2, 22);
        for (int i = 0; i < 8; i++)
        {
            // Carrots are parked far away, from (-100, -100) down to (-170, -170), ten units
            // apart.
            Piece<CarrotController>("Carrot", GameConstants.TAG_CARROT, -100 - 10 * i, -100 - 10 * i);
        }
        for (int i = 0; i < 5; i++)
        {
            // Five bulls from (100, 100) to (140, 140); once play starts, CheckBunnyOffset
            // re-places any bull more than 45 units from the bunny.
            Piece<BullController>("Bull", GameConstants.TAG_BULL, 100 + 10 * i, 100 + 10 * i);
        }

        CompassController compass = Add<CompassController>("Compass");
        compass.gameObject.tag = "Compass";
        compass.transform.position = new Vector3(0, 4, 0);
        compass.gameObject.AddComponent<SpriteRenderer>();
        compass.gameObject.AddComponent<Animator>();
        compass.target = rose.transform;

        EnvironmentController environment = Add<EnvironmentController>("Environment");
        for (int i = 0; i < 8; i++)
        {
            Add<SpriteRenderer>("env", environment.transform);
        }

        IntroBunnyController intro = Add<IntroBunnyController>("IntroBunny");
        intro.bunny = new GameObject("bunny");
        Add<ParticleSystem>("dust", intro.bunny.transform);
        // The intro chain: the trigger play starts the hole jump, isSmell moves Go on to Happy,
        // and every other step (null condition) follows once its state has lasted one second.
        intro.spriterBunny = Spriter(intro.bunny.transform, "Intro_Idle",
            ("Intro_Idle", "play", "Intro_Hole_Jump"),
            ("Intro_Hole_Jump", null, "Intro_Bunny_Blink"),
            ("Intro_Bunny_Blink", null, "Intro_Bunny_Ou"),
            ("Intro_Bunny_Ou", null, "Intro_Bunny_Go"),
            ("Intro_Bunny_Go", "isSmell", "Intro_Bunny_Happy"),
            ("Intro_Bunny_Happy", null, "Intro_Bunny_Happy_Blink"),
            ("Intro_Bunny_Happy_Blink", null, "Intro_Bunny_What"),
            ("Intro_Bunny_What", null, "Intro_Bunny_Run"));
        intro.blackBordersEffect = Add<Animator>("blackBorders", intro.transform).gameObject;

        CustomizeBunnyController customize = Add<CustomizeBunnyController>("CustomizeBunny");
        customize.bunnyColors = new[] { Color.white, new Color(0.6f, 0.4f, 0.2f), new Color(0.5f, 0.5f, 0.5f), new Color(0.2f, 0.2f, 0.2f), new Color(1, 0.7f, 0.8f), new Color(1, 0.9f, 0.5f) };
        customize.customizeBunny = new GameObject("customizeBunny");
        Add<Animator>("animator", customize.customizeBunny.transform);
        // One Image per GameConstants field named BUNNY_..., named by its value, such as
        // bunny_body. The constants are static, so GetValue takes null.
        foreach (FieldInfo image in typeof(GameConstants).GetFields().Where(f => f.Name.StartsWith("BUNNY_")))
        {
            Add<Image>((string)image.GetValue(null), customize.customizeBunny.transform);
        }
        Fill(customize);

        HealerBullBunnyController healer = Add<HealerBullBunnyController>("ContinueBunny");
        healer.bunny = new GameObject("continueBunny");
        foreach (string image in ContinueBunnyImages)
        {
            Add<Image>(image, healer.bunny.transform);
        }
        Fill(healer);

        Fill(Add<RewardWheelController>("RewardWheel"));

        UIController ui = Add<UIController>("UI");
        // Fill records every object it makes for the UI under its field name, with [i] for array
        // items, so the names in Layout can find them.
        var made = new Dictionary<string, GameObject>();
        Fill(ui, made);
        foreach (string[] names in Layout.Select(l => l.Split(' ')))
        {
            foreach (string name in names.Skip(1))
            {
                // A name in Layout that Fill did not make throws KeyNotFoundException. SetParent
                // keeps each object's world position.
                made[name].transform.SetParent(made[names[0]].transform);
            }
        }

        // Awake runs only now, after every object exists, so each Awake can find the others;
        // behaviours added later are awoken as they are added.
        Host.Load();
        // One frame: Start, then Update, for each active behaviour.
        Host.Frame();
    }

    /// <summary>
    /// Each component gets a new GameObject of its own; a null parent leaves it at the root.
    /// </summary>
    private static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        return gameObject.AddComponent<T>();
    }

    // A rose, carrot or bull: tagged, with its collider and a sprite
    private static GameObject Piece<T>(string name, string tag, float x, float y) where T : Component
    {
        T piece = Add<T>(name);
        piece.gameObject.tag = tag;
        piece.transform.position = new Vector2(x, y);
        // The collider sits on the piece's own object, so the piece's behaviour receives its
        // OnTriggerEnter2D.
        piece.gameObject.AddComponent<Collider2D>();
        Fill(piece);
        return piece.gameObject;
    }

    // A Spriter bunny: its animator with the controller data, its named sprite renderers
    private static GameObject Spriter(Transform parent, string entry, params (string, string, string)[] transitions)
    {
        SpriteRenderer spriter = Add<SpriteRenderer>("spriter", parent);
        // The transitions are tried in the order given, and the first whose condition holds is
        // taken.
        spriter.gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { entry = entry, transitions = transitions };
        foreach (string name in BunnySprites)
        {
            Add<SpriteRenderer>(name, spriter.transform);
        }
        return spriter.gameObject;
    }

    // Each public field that the scene leaves empty gets objects of its own below the component, and
    // blank placeholders for art and sounds; made, where given, keeps the new objects by their names
    private static void Fill(Component component, Dictionary<string, GameObject> made = null)
    {
        // Only fields declared by the component's own type and still null qualify. Value-type
        // fields are never null, so ints and bools are left alone, and inherited fields are
        // skipped.
        foreach (FieldInfo field in component.GetType().GetFields().Where(f => f.DeclaringType == component.GetType() && f.GetValue(component) == null))
        {
            bool isArray = field.FieldType.IsArray;
            Type type = isArray ? field.FieldType.GetElementType() : field.FieldType;
            // One for a single field, else the entry in Lengths, else 6. Example: powerUpSprites
            // gets 4 sprites, powerUpSprites[0] to powerUpSprites[3], and images gets an empty
            // array.
            int length = !isArray ? 1 : Lengths.TryGetValue(field.Name, out int n) ? n : 6;
            Array values = Array.CreateInstance(type, length);
            for (int i = 0; i < length; i++)
            {
                string name = isArray ? field.Name + "[" + i + "]" : field.Name;
                // Sprites are bare placeholders with no object, so made never holds them.
                if (type == typeof(Sprite))
                {
                    values.SetValue(new Sprite { name = name }, i);
                    continue;
                }
                var gameObject = new GameObject(name);
                gameObject.transform.SetParent(component.transform);
                if (made != null) made[name] = gameObject;
                // A GameObject field gets the new object with an Image on it; for any other type,
                // a component of that type is added to the new object.
                values.SetValue(type == typeof(GameObject) ? gameObject.AddComponent<Image>().gameObject : gameObject.AddComponent(type), i);
            }
            // A single field takes element 0.
            field.SetValue(component, isArray ? values : values.GetValue(0));
        }
    }

    /// <summary>
    /// Reads the embedded resource as text. A resource that is not found gives a null stream, and
    /// the StreamReader constructor then throws.
    /// </summary>
    private static string Strings(string language)
    {
        using (Stream stream = typeof(Scene).Assembly.GetManifestResourceStream("strings_" + language + ".xml"))
        using (var reader = new StreamReader(stream))
        {
            return reader.ReadToEnd();
        }
    }
}
