// The engine's part of the game: lays out the scene that Unity's scene file would hold, runs the frames,
// delivers the physics contacts and takes the player's taps and button presses as typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    // Inspector values that the tests may change before the scene is laid out.
    public static int difficulty = 6, gemFrequency = 10;

    /// <summary>
    /// Build sets these on every load of the scene, so after a reload they point at the new scene's
    /// components; the close, open and ad commands call them.
    /// </summary>
    static customAd customAd;
    static AdPairExport adPairExport;
    /// <summary>
    /// Ball height as left by the previous Contacts call, after any lift onto a helix; with the
    /// current height it gives the span the ball fell through in one frame. It is not updated while
    /// the ball is inactive.
    /// </summary>
    static float lastY;
    /// <summary>
    /// True while OnCollisionStay went out on the last frame, so OnCollisionExit is sent once, on
    /// the first frame without contact.
    /// </summary>
    static bool colliding;
    /// <summary>
    /// Gems now overlapping the ball: a gem gets OnTriggerEnter only when it joins this set, and it
    /// leaves the set once it no longer overlaps, so it can fire again later.
    /// </summary>
    static readonly HashSet<GameObject> gemsTouched = new HashSet<GameObject>();

    public static void Main()
    {
        Start();
        Console.WriteLine(Status());
        string line;
        // Stops at the end of input, when ReadLine gives null, or when Command returns false for
        // quit.
        while ((line = Console.ReadLine()) != null && Command(line)) { }
    }

    public static void Start()
    {
        // LoadScene only marks the scene as pending, so Build runs inside the first Frame, and
        // that same frame then gives the new behaviours Awake and Start.
        Engine.AddScene("Game", Build);
        SceneManager.LoadScene("Game");
        Frames(1f);
    }

    /// <summary>Carries out one command, runs one second of frames (or the wait) and prints the status.</summary>
    public static bool Command(string line)
    {
        // The first word picks the command; an empty line gives an empty first word, which falls
        // through to the help text.
        string[] words = line.Trim().Split(' ');
        float seconds = 1f;
        switch (words[0])
        {
            case "play": UIManager.instance.PlayPressed(); break;
            case "tap": Engine.Press(); break;
            // Without an argument the wait is one second. The number is read with the invariant
            // culture, so 0.5 means half a second in any locale, which is 25 frames.
            case "wait": if (words.Length > 1) seconds = float.Parse(words[1], CultureInfo.InvariantCulture); break;
            case "sound": UIManager.instance.SoundToggle(); break;
            case "shop": UIManager.instance.ShopPressed(); break;
            case "restart": UIManager.instance.Restart(); break;
            case "continue": UIManager.instance.Continue(); break;
            case "main": UIManager.instance.GoToMain(); break;
            case "rate": UIManager.instance.Rate(); break;
            case "more": UIManager.instance.MoreGames(); break;
            // These three calls use the components that Build stored in the statics, so they act
            // on the current scene.
            case "close": customAd.closbtnController(); break;
            case "open": customAd.playBtnHandler(); break;
            case "ad": adPairExport.ShowAdvertisement(); break;
            // Ends Main's loop without running frames or printing the status.
            case "quit": return false;
            // An unknown word prints the command list and runs no frames.
            default:
                Console.WriteLine("commands: play, tap, wait [seconds], sound, shop, restart, continue, main, rate, more, close, open, ad, quit");
                return true;
        }
        // Frames run after the action, so a tap set by Engine.Press is seen as a press during the
        // first of them.
        Frames(seconds);
        Console.WriteLine(Status());
        return true;
    }

    /// <summary>
    /// Runs round(seconds / 0.02) frames and delivers contacts after each one: 1 s gives 50 frames
    /// and 2.5 s gives 125, while zero or a negative wait runs none.
    /// </summary>
    public static void Frames(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
        {
            Engine.Frame();
            Contacts();
        }
    }

    static string Status()
    {
        PlayerInfo p = PlayerInfo.instance;
        Slider slider = Manage.instance.sliderInstance;
        GameObject ball = Manage.instance.ball;
        // Only activeSelf is checked. An active ball counts as bouncing while its MeshCollider is
        // enabled and as digging otherwise.
        string state = !ball.activeSelf ? "inactive" : ball.GetComponent<MeshCollider>().enabled ? "bouncing" : "digging";
        return $"score {p.score} | high score {p.highScore} | level {p.level} | slider {slider.value}/{slider.maxValue} | coins {p.coins}"
            + $" | ball {ball.transform.position.y.ToString("0.0", CultureInfo.InvariantCulture)} {state} | shown: {string.Join(", ", DoozyUI.UIManager.shown)}";
    }

    /// <summary>
    /// The ball touches a helix or hoop when it stands 0 to 0.5 above it (or went through that in the
    /// frame, and is then held on it); the segment is the one facing the ball at the helix's yaw.
    /// </summary>
    static void Contacts()
    {
        GameObject ball = Manage.instance.ball;
        // from is the highest point since the last call: falling from 3.2 to 2.9 gives 3.2, and
        // rising gives the current height.
        float y = ball.transform.position.y, from = Math.Max(lastY, y);
        // An inactive ball gets no contacts and leaves lastY and colliding as they were.
        if (!ball.activeInHierarchy)
            return;
        // The Digger trigger is the ball's first child, as Build adds it; body sends the
        // collisions and digger sends the triggers.
        Collider body = ball.GetComponent<MeshCollider>(), digger = ball.transform.GetChild(0).GetComponent<SphereCollider>();
        GameObject segment = null;
        // Pools are scanned in this order and a later match overwrites segment, so the last
        // matching helix wins; these tags must match the ones Build registers.
        foreach (string pool in new[] { "FirstBalloon", "EvenHelix", "OddHelix", "LevelUpHoop" })
            foreach (GameObject helix in ObjectPooler.Instance.poolDictionary[pool])
            {
                float h = helix.transform.position.y;
                // Skips a helix that is above the whole span (from < h) or more than 0.5 below the
                // ball. Example: with lastY 3.2 and y 2.9, h 3 matches, and h 2.5 matches too,
                // since 2.9 is only 0.4 above it.
                if (!helix.activeInHierarchy || from < h || y > h + 0.5f)
                    continue;
                // The ball passed through this helix during the frame: it is lifted to h, and
                // later helices are tested against that new y.
                if (y < h)
                {
                    y = h;
                    ball.transform.position = new Vector3(ball.transform.position.x, h, ball.transform.position.z);
                }
                Vector3 d = ball.transform.position - helix.transform.position;
                // Bearing of the ball around the helix in degrees, 0 along +z and growing toward
                // +x, measured from the helix's yaw.
                float angle = (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI) - helix.transform.rotation.eulerAngles.y;
                int n = helix.transform.childCount;
                // The bearing is wrapped into 0..360 and split into n equal sectors. With 8
                // segments and a bearing of -30, the wrap gives 330, and 330 / 360 * 8 = 7.33
                // picks segment 7; the final % n keeps the index below n.
                segment = helix.transform.GetChild((int)((angle % 360 + 360) % 360 / 360 * n) % n).gameObject;
            }
        // Stores the possibly lifted height, so the next frame's span starts on the helix.
        lastY = y;

        if (segment != null && body.enabled)
        {
            colliding = true;
            // Sent on every frame of contact while the MeshCollider is enabled; SendMessage
            // reaches each MonoBehaviour on the ball.
            ball.SendMessage("OnCollisionStay", new Collision { gameObject = segment });
        }
        else if (colliding)
        {
            colliding = false;
            // Sent once when contact ends, or when the MeshCollider is turned off during contact;
            // this Collision carries no gameObject.
            ball.SendMessage("OnCollisionExit", new Collision());
        }
        // While the Digger is enabled, the segment under the ball is reported each frame with the
        // MeshCollider that Segment gave it, whatever the body's state.
        if (segment != null && digger.enabled)
            ball.SendMessage("OnTriggerStay", segment.GetComponent<Collider>());

        // Each new overlap sends OnTriggerEnter to the gem with the collider in use: the body
        // while it is enabled, the Digger otherwise.
        foreach (GameObject gem in ObjectPooler.Instance.poolDictionary["Gem"])
        {
            float g = gem.transform.position.y;
            // A gem touches when its height lies from y - 0.5 to from + 0.5, the ball's span
            // widened by 0.5 each way; out of that range, or when inactive, it is forgotten.
            if (!gem.activeInHierarchy || g > from + 0.5f || g < y - 0.5f)
                gemsTouched.Remove(gem);
            else if (gemsTouched.Add(gem))
                gem.SendMessage("OnTriggerEnter", body.enabled ? body : digger);
        }
    }

    /// <summary>
    /// Runs on every load of the Game scene, just after every root object not kept by
    /// DontDestroyOnLoad was removed. Templates hang under the inactive Prefabs root, so their
    /// behaviours never wake, while copies made with Instantiate have no parent and can run.
    /// </summary>
    static void Build()
    {
        DoozyUI.UIManager.shown.Clear(); // the scene's UI elements start hidden
        Transform prefabs = new GameObject("Prefabs").transform; // inactive, as prefab assets stay out of play
        prefabs.gameObject.SetActive(false);

        // Two themes, each with five materials named after it.
        Manage manage = new GameObject("Manage").AddComponent<Manage>();
        foreach (string name in new[] { "Sky", "Lava" })
            manage.themes.Add(new Theme
            {
                normalPlatformMat = new Material(name + " normal"),
                gameOverPlatformMat = new Material(name + " hazard"),
                backGroundMat = new Material(name + " background"),
                cylinderColorMat = new Material(name + " cylinder"),
                levelUpCylinderMat = new Material(name + " level up"),
            });
        manage.backGround = Make<Renderer>("BackGround");
        manage.cylinder = Make<Renderer>("Cylinder");
        manage.diskEven = Disk("DiskEven", prefabs);
        manage.diskOdd = Disk("DiskOdd", prefabs);
        manage.difficulty = difficulty;
        // The AdManager object carries the rewarded-ad component; adCustom, with its image child,
        // starts hidden.
        manage.adManager = Make<UnityMonetization>("AdManager").gameObject;
        manage.adCustom = new GameObject("AdCustom");
        Make<Image>("AdImage", manage.adCustom.transform);
        manage.adCustom.SetActive(false);
        manage.showAds = true;
        manage.adPairs.Add(new AdPair { tag = "puzzle", adPath = "https://example.com/puzzle", adImage = new Sprite("puzzle") });
        manage.adPairs.Add(new AdPair { tag = "racer", adPath = "https://example.com/racer", adImage = new Sprite("racer") });
        manage.gemFrequency = gemFrequency;
        manage.sliderInstance = Make<Slider>("Slider");
        manage.myLvlTxt = Make<Text>("MyLevel");
        manage.nxtLvlTxt = Make<Text>("NextLevel");
        manage.scoreText = Make<Text>("Score");
        manage.highScoreText = Make<Text>("HighScore");
        manage.coinText = Make<Text>("Coins");
        manage.scoreLUText = Make<Text>("LevelUpScore");
        manage.highScoreLUText = Make<Text>("LevelUpHighScore");
        manage.helixOffset = 4f;

        GameObject first = Disk("FirstBalloon", prefabs);
        FirstBalloonHelix firstHelix = first.AddComponent<FirstBalloonHelix>();
        firstHelix.minSpeed = 50f;
        firstHelix.maxSpeed = 150f;
        // The level-up hoop is a body without gravity with one segment, whose renderer Manage gets
        // as levelUpCylinder.
        GameObject hoop = Make<Rigidbody>("Cube", prefabs).gameObject;
        hoop.GetComponent<Rigidbody>().useGravity = false;
        manage.levelUpCylinder = Segment(hoop.transform);
        Gem gem = Make<Gem>("Gem", prefabs);
        gem.minSpeed = 50f;
        gem.maxSpeed = 100f;
        gem.gameObject.AddComponent<Rigidbody>().useGravity = false;
        gem.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        ObjectPooler pooler = Make<ObjectPooler>("ObjectPooler");
        // EvenHelix must stay at index 1, which ObjectPooler's note requires, and the tags are the
        // ones Contacts scans; the pools hold 1, 3, 3, 1 and 2 copies.
        pooler.pools.Add(new ObjectPooler.Pool { tag = "FirstBalloon", prefab = first, size = 1 });
        pooler.pools.Add(new ObjectPooler.Pool { tag = "EvenHelix", prefab = manage.diskEven, size = 3 });
        pooler.pools.Add(new ObjectPooler.Pool { tag = "OddHelix", prefab = manage.diskOdd, size = 3 });
        pooler.pools.Add(new ObjectPooler.Pool { tag = "LevelUpHoop", prefab = hoop, size = 1 });
        pooler.pools.Add(new ObjectPooler.Pool { tag = "Gem", prefab = gem.gameObject, size = 2 });

        // Built on every load, but the keep flag set by the first one's DontDestroyOnLoad spares
        // it from the scene clear in Engine.Frame, and a later one destroys itself in Awake.
        Make<PlayerInfo>("PlayerInfo");
        AudioManager audio = Make<AudioManager>("AudioManager");
        audio.audioSource = audio.gameObject.AddComponent<AudioSource>();
        audio.splash = new AudioClip("splash");
        audio.halt = new AudioClip("halt");
        audio.pop = new AudioClip("pop");
        audio.gem = new AudioClip("gem");
        audio.levelUp = new AudioClip("level up");
        audio.gameOver = new AudioClip("game over");

        ParticleManager particles = Make<ParticleManager>("ParticleManager");
        particles.splashPr = new GameObject("Splash");
        particles.bounceRayPr = new GameObject("BounceRay");
        particles.explodePr = new GameObject("Explode");
        particles.coinPr = new GameObject("Coin");
        particles.confettiPr = new GameObject("Confetti");
        particles.textComboPr = Make<Text>("TextCombo").gameObject;
        particles.hoopExplodePr = Make<HelixExplode>("HelixFragments").gameObject;
        // One fragment per segment of the odd helix, 8 here; kinematic bodies are not moved by
        // Engine.Frame.
        for (int i = 0; i < manage.diskOdd.transform.childCount; i++)
        {
            GameObject fragment = Make<Renderer>("Fragment", particles.hoopExplodePr.transform).gameObject;
            fragment.AddComponent<BoxCollider>();
            Rigidbody body = fragment.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.isKinematic = true;
        }
        // Moved under the inactive Prefabs root, keeping their world positions, so these
        // templates, HelixExplode among them, do not run themselves.
        foreach (GameObject prefab in new[] { particles.splashPr, particles.bounceRayPr, particles.explodePr, particles.coinPr, particles.confettiPr, particles.textComboPr, particles.hoopExplodePr })
            prefab.transform.SetParent(prefabs);

        UIManager ui = Make<UIManager>("UIManager");
        ui.mainMenu = new GameObject("MainMenu");
        ui.imgMoreGames = Make<Image>("MoreGames");
        ui.iOSBtnImg = new Sprite("ios");
        ui.androidBtnImg = new Sprite("android");
        ui.imgSound = Make<Image>("Sound");
        ui.soundOn = new Sprite("sound");
        ui.soundOff = new Sprite("soundOff");
        ui.shopTxt = Make<Text>("ShopText");
        ui.shopTxt.gameObject.AddComponent<Animator>();
        ui.shopTxt.gameObject.SetActive(false);

        // customAd and adPairExport share Manage's adCustom object and adPairs list, not copies of
        // them.
        customAd = Make<customAd>("CustomAd");
        customAd.ad = manage.adCustom;
        adPairExport = Make<AdPairExport>("AdPairExport");
        adPairExport.adManager = manage.adManager;
        adPairExport.adCustom = manage.adCustom;
        adPairExport.adPairs = manage.adPairs;

        Camera cam = Make<Camera>("Main Camera");
        // Camera.main finds the camera by this tag.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, 4f, -12f);
        cam.gameObject.AddComponent<CameraFollow>();
        particles.prCamParticles = Make<ParticleSystem>("CamParticles", cam.transform);
        particles.prCamParticles.gameObject.SetActive(false);
        manage.cam = cam.gameObject;

        // The ball uses a MeshCollider as its body and a trigger sphere child named Digger, and it
        // starts inactive, so Contacts skips it and Status shows it as inactive.
        BallController ball = Make<BallController>("ConeHexagon");
        ball.fallMultiplier = 10f;
        ball.gameObject.AddComponent<Renderer>();
        ball.gameObject.AddComponent<MeshCollider>();
        ball.gameObject.AddComponent<Rigidbody>();
        Make<SphereCollider>("Digger", ball.transform).isTrigger = true;
        ball.gameObject.SetActive(false);
        manage.ball = ball.gameObject;
    }

    /// <summary>
    /// Creates a GameObject with one added component T beside its Transform, under parent, or at
    /// the root when parent is null.
    /// </summary>
    static T Make<T>(string name, Transform parent = null) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>A helix: a spinning root and 8 segments around it, each with a collider and a renderer.</summary>
    static GameObject Disk(string name, Transform prefabs)
    {
        GameObject disk = Make<Rigidbody>(name, prefabs).gameObject;
        disk.GetComponent<Rigidbody>().useGravity = false;
        // Child order sets the sectors in Contacts: child i faces bearings from i*45 to (i+1)*45
        // degrees past the helix's yaw.
        for (int i = 0; i < 8; i++)
            Segment(disk.transform);
        return disk;
    }

    /// <summary>
    /// Builds a Segment child holding the MeshCollider and a Mesh grandchild holding the Renderer,
    /// and returns that Renderer.
    /// </summary>
    static Renderer Segment(Transform helix)
    {
        Transform segment = Make<MeshCollider>("Segment", helix).transform;
        return Make<Renderer>("Mesh", segment);
    }
}
