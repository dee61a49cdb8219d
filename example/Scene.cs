// The start: plays Unity's part for the scripts in src/. It lays out the scene as the editor would,
// runs the frame loop, and passes typed commands (buttons, events, input, triggers) to the scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;

public class Scene
{
    /// <summary>
    /// Length in seconds of every frame that Host.Step is given. A wait command is turned into
    /// frames of this length: "wait 1" runs 50 steps, and "wait 0.005" rounds 0.25 down to no step
    /// at all.
    /// </summary>
    public const float FrameTime = 0.02f;
    /// <summary>
    /// Every object that Obj makes, kept so that Find and FindAll can still reach objects that are
    /// hidden, which FindObjectsOfType leaves out. Prefab takes registered templates back out of
    /// this list.
    /// </summary>
    readonly List<GameObject> built = new List<GameObject>();
    /// <summary>
    /// Button name to the action a press runs. Click refuses any name that is not a key here. The
    /// reward buttons are added after the initializer, keyed by their object names.
    /// </summary>
    readonly Dictionary<string, Action> clicks;
    readonly GameInfo gameInfo;

    /// <summary>
    /// The first argument that contains an x is read as width x height, falling back to 1080x1920.
    /// For example, "720x1280" gives width 720 and height 1280. Any argument equal to "offline"
    /// starts the scene without a network.
    /// </summary>
    public static void Main(string[] args)
    {
        // Split gives at least two parts here, because the chosen text contains an x. Only the
        // first two parts are read, so "1x2x3" gives 1 by 2. A part that is not a number makes
        // int.Parse throw.
        string[] size = args.FirstOrDefault(arg => arg.Contains('x'), "1080x1920").Split('x');
        var scene = new Scene(int.Parse(size[0]), int.Parse(size[1]), !args.Contains("offline"));
        // One command per line until input ends. Each line is handled completely, including any
        // frames it steps, before the next one is read.
        for (string line; (line = Console.ReadLine()) != null;)
            scene.Run(line);
    }

    public Scene(int width, int height, bool online = true)
    {
        // Host keeps the scene, timers, prefabs and clock in static lists. They must be emptied
        // before the first Obj, because the GameObject constructor adds every new object to
        // Host.scene.
        Host.Clear();
        // The screen size must be set before Background runs, because it copies Screen.width into
        // each background's rect.
        Screen.width = width;
        Screen.height = height;
        Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        gameInfo = Obj("GameInfo", x: 6).AddComponent<GameInfo>();
        gameInfo.rosesNeeded = 100;
        gameInfo.click = new AudioClip { name = "click", length = 0.1f };
        gameInfo.death = new AudioClip { name = "death", length = 1 };
        gameInfo.collectRose = new AudioClip { name = "collectRose", length = 0.3f };
        gameInfo.audioSrcSFX = gameInfo.gameObject.AddComponent<AudioSource>();
        gameInfo.audioSrcMusic = gameInfo.gameObject.AddComponent<AudioSource>();
        gameInfo.audioSrcMusic.clip = new AudioClip { name = "music", length = 180 };
        gameInfo.musicSprite = new[] { Art("musicOn"), Art("musicOff") };
        gameInfo.sfxSprite = new[] { Art("sfxOn"), Art("sfxOff") };
        // Both obstacle templates are built and then registered. Registering takes them and their
        // children out of the running scene, so they exist only as templates that gameInfo holds.
        gameInfo.obsticles = new[] { Prefab("Obsticles/", Obsticle("Obsticle1", 2.5f)), Prefab("Obsticles/", Obsticle("Obsticle2", -1)) };
        // These rose obstacles and the cloud are reached only through Resources.Load. The path is
        // the folder plus the name, for example "RoseObsticles/SpawnedRoseObsticle1", or just
        // "Cloud".
        Prefab("RoseObsticles/", RoseObsticle("SpawnedRoseObsticle1", 1));
        Prefab("RoseObsticles/", RoseObsticle("SpawnedRoseObsticle2", -1.5f));
        Prefab("", Mover("Cloud", -1.5f));
        gameInfo.rosesCollected = Obj("RosesCollected", y: 4).AddComponent<Text>();

        gameInfo.noNetError = Obj("NoNetError", active: false);
        var prompt = gameInfo.noNetError.AddComponent<PromptFade>();
        prompt.prompt = gameInfo.noNetError.AddComponent<Image>();
        prompt.fadeOut = 0.05f;
        gameInfo.endGame = Obj("EndGame", active: false);
        gameInfo.endGame.AddComponent<EndGameController>();
        // The House trigger sits under EndGame. While EndGame is hidden, "hit House" finds no
        // collider, because Hit searches only active objects.
        Trigger(Obj("House", gameInfo.endGame.transform, "House", x: 4));
        Btn("Home", gameInfo.endGame.transform);

        gameInfo.player = Obj("Player", x: -1.73f);
        var player = gameInfo.player.AddComponent<PlayerController>();
        player.gameInfo = gameInfo;
        player.body = gameInfo.player.AddComponent<Rigidbody2D>();
        // Hit later checks the first Collider2D on the player. This trigger is the only collider
        // on the player.
        player.col = Trigger(gameInfo.player);
        player.flySpeed = 4;
        player.spin = 300;
        player.anim = gameInfo.player.AddComponent<Animator>();

        // The rose is laid out like a scene object and then registered under "GiantRose".
        // CloudKid's rose therefore points at the template itself, not at a copy.
        GameObject giantRose = Obj("GiantRose", tag: "Rose");
        var rose = giantRose.AddComponent<RoseController>();
        rose.body = giantRose.AddComponent<Rigidbody2D>();
        rose.body.gravityScale = 0;
        rose.speed = -2;
        rose.minY = -2;
        rose.maxY = 3;
        Trigger(giantRose);
        Prefab("", giantRose);
        gameInfo.cloudKid = Obj("CloudKid", active: false, x: 2, y: 4).AddComponent<CloudKidController>();
        gameInfo.cloudKid.rose = giantRose;

        // The second background starts one screen width to the right of the first, at x 1080 with
        // the default size.
        gameInfo.background = new[] { Background("Background1", 0), Background("Background2", width) };

        GameObject menuCanvas = Obj("MenuCanvas");
        gameInfo.mainMenu = Obj("MainMenu", menuCanvas.transform);
        Transform menu = gameInfo.mainMenu.transform;
        var pulse = Btn("Play", menu).gameObject.AddComponent<PingPong>();
        pulse.scaleMax = 0.2f;
        pulse.speedMod = 0.5f;
        // Both buttons are captured by the Music and SFX actions below, so each toggle is given
        // its own button.
        Button music = Btn("Music", menu, gameInfo.musicSprite[0]), sfx = Btn("SFX", menu, gameInfo.sfxSprite[0]);
        Btn("MusicLink", menu);
        Btn("Rewards", menu);
        Btn("Intro", menu);
        gameInfo.roseScore = Obj("RoseScore", menu, y: 700).AddComponent<Text>();
        gameInfo.roseScore.gameObject.AddComponent<ResolutionPosForce>().forcePos = new[] { new Vector3(0, 760, 0), new Vector3(0, 560, 0) };

        GameObject rewards = Obj("Rewards", menuCanvas.transform, active: false);
        var roseRewards = rewards.AddComponent<RoseRewards>();
        roseRewards.gameInfo = gameInfo;
        roseRewards.roses = 10;
        roseRewards.rewardSprite = Art("prize");
        roseRewards.rewardBtns = new[] { "Youtube", "Spotify", "Facebook", "Twitter", "Instagram" }.Select(name => Btn(name, rewards.transform)).ToArray();
        roseRewards.endGameReward = Btn("ClaimPrize", rewards.transform, Art("prizeLocked"));
        Btn("ClearData", rewards.transform);
        Btn("Back", rewards.transform);

        GameObject videoCanvas = Obj("VideoCanvas", active: false);
        Btn("CloseVideo", videoCanvas.transform);
        var video = Obj("VideoController").AddComponent<VideoController>();
        video.videoCanvas = videoCanvas;
        video.menuCanvas = menuCanvas;
        video.video = Obj("IntroVideo", videoCanvas.transform).AddComponent<VideoPlayer>();
        video.gameInfo = gameInfo;

        Trigger(Obj("Sky", tag: "Sky", y: 5.5f));
        var scenery = Obj("Scenery").AddComponent<AnimationSpeedOverTime>();
        scenery.anim = scenery.gameObject.AddComponent<Animation>();
        scenery.clip = new AnimationClip { name = "Scroll" };
        // The clip must be added under its own name, because Describe reads the speed through
        // anim[clip.name].
        scenery.anim.AddClip(scenery.clip, scenery.clip.name);
        scenery.rate = 1;
        scenery.maxRate = 3;

        clicks = new Dictionary<string, Action>
        {
            ["Play"] = () => { gameInfo.mainMenu.SetActive(false); gameInfo.Play(); gameInfo.SpawnPlayer(); },
            ["Music"] = () => gameInfo.ToggleMusic(music),
            ["SFX"] = () => gameInfo.ToggleSFX(sfx),
            ["MusicLink"] = gameInfo.MusicLink,
            ["Rewards"] = () => rewards.SetActive(true),
            ["Back"] = () => rewards.SetActive(false),
            ["ClearData"] = roseRewards.ClearData,
            ["Intro"] = video.PlayVideo,
            ["CloseVideo"] = video.CloseVideo,
            ["Home"] = () => { gameInfo.endGame.SetActive(false); gameInfo.LoadMenu(); },
        };
        // The five reward buttons and ClaimPrize all run RewardRoses with their own Button. Their
        // keys are the object names, since a component's name is its game object's name.
        foreach (Button button in roseRewards.rewardBtns.Append(roseRewards.endGameReward))
            clicks[button.name] = () => roseRewards.RewardRoses(button);

        // The first step sends OnEnable and then Start to every active behaviour. It must come
        // last, so that every field above is set before any script starts, and before any command
        // is read.
        Host.Step(FrameTime);
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are relative to the parent.
    /// SetActive(true) does nothing on a new object. SetActive(false) hides the object and all of
    /// its children.
    /// </summary>
    GameObject Obj(string name, Transform parent = null, string tag = "Untagged", bool active = true, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        gameObject.SetActive(active);
        built.Add(gameObject);
        return gameObject;
    }

    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// Every collider the scene makes goes through this method, so each one is a trigger.
    /// </summary>
    static PolygonCollider2D Trigger(GameObject gameObject)
    {
        var collider = gameObject.AddComponent<PolygonCollider2D>();
        collider.isTrigger = true;
        return collider;
    }

    /// <summary>
    /// The sprite falls back to one named after the button, which is the name Show prints for it.
    /// </summary>
    Button Btn(string name, Transform parent, Sprite sprite = null)
    {
        GameObject gameObject = Obj(name, parent);
        gameObject.AddComponent<Image>().sprite = sprite ?? Art(name);
        return gameObject.AddComponent<Button>();
    }

    /// <summary>
    /// Resources.Register takes the object out of Host.scene. RemoveAll drops from built every
    /// object whose root is this prefab, meaning the prefab and its children, so Find never returns
    /// a template. This works only for a root object.
    /// </summary>
    GameObject Prefab(string folder, GameObject prefab)
    {
        Resources.Register(folder + prefab.name, prefab);
        built.RemoveAll(gameObject => gameObject.transform.root == prefab.transform);
        return prefab;
    }

    /// <summary>
    /// Gravity is zero, so the body only moves at whatever velocity the script gives it. The object
    /// is not registered here; callers do that through Prefab.
    /// </summary>
    GameObject Mover(string name, float speed)
    {
        GameObject root = Obj(name);
        var mover = root.AddComponent<ObsticleController>();
        mover.body = root.AddComponent<Rigidbody2D>();
        mover.body.gravityScale = 0;
        mover.speed = speed;
        return root;
    }

    /// <summary>
    /// The gap is centred on gapY. Top is placed 3.5 above it and Bottom 3.5 below it, so gapY 2.5
    /// puts Top at 6 and Bottom at -1. Next sits in the middle of the gap.
    /// </summary>
    GameObject Obsticle(string name, float gapY)
    {
        GameObject root = Mover(name, -3);
        Trigger(Obj("Top", root.transform, "Obsticle", y: gapY + 3.5f)).gameObject.AddComponent<ColliderReset>();
        Trigger(Obj("Bottom", root.transform, "Obsticle", y: gapY - 3.5f));
        Trigger(Obj("Next", root.transform, "Next", y: gapY));
        return root;
    }

    GameObject RoseObsticle(string name, float roseY)
    {
        GameObject root = Mover(name, -3);
        Trigger(Obj("Rose", root.transform, "Rose", y: roseY));
        // Next sits one unit to the right of the obstacle's origin, at y 0, whatever roseY is.
        Trigger(Obj("Next", root.transform, "Next", x: 1));
        return root;
    }

    BackgroundController Background(string name, float x)
    {
        GameObject gameObject = Obj(name, x: x);
        var background = gameObject.AddComponent<BackgroundController>();
        background.rectTrans = gameObject.AddComponent<RectTransform>();
        background.rectTrans.rect = new Rect { width = Screen.width };
        background.sprite = gameObject.AddComponent<Image>();
        // Index 0 is the sprite shown at the start. The three sprites keep this order.
        background.backgrounds = new[] { Art("day"), Art("dusk"), Art("night") };
        background.sprite.sprite = background.backgrounds[0];
        background.speed = 10;
        return background;
    }

    // Active objects first, then the hidden ones that the scene holds.
    public GameObject Find(string name)
    {
        // Gives null when no object has that name.
        return FindAll(name).FirstOrDefault();
    }

    /// <summary>
    /// Active objects appear both in the scene search and in built. Distinct keeps each object only
    /// once. Objects made by scripts, such as clones, are not in built, so they are found only
    /// while active.
    /// </summary>
    IEnumerable<GameObject> FindAll(string name)
    {
        return Object.FindObjectsOfType<GameObject>().Concat(built).Where(gameObject => gameObject.name == name).Distinct();
    }

    /// <summary>
    /// Skips objects of the same name that have no Button. The menu's Rewards button and the
    /// Rewards panel share a name, and this picks the button.
    /// </summary>
    Button FindButton(string name)
    {
        return FindAll(name).Select(gameObject => gameObject.GetComponent<Button>()).FirstOrDefault(button => button != null);
    }

    public void Run(string line)
    {
        // Empty entries are removed, so a blank line or a line of spaces gives no words and falls
        // to the null case.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "click":
                // A click with no name throws here, because words[1] does not exist.
                Click(words[1]);
                break;
            case "press":
            case "release":
                // The flags last for exactly one step. Host.Step clears them at its end, so a
                // script sees a press or release in that frame only.
                Input.mouseButtonDown = words[0] == "press";
                Input.mouseButtonUp = words[0] == "release";
                Host.Step(FrameTime);
                break;
            case "touch":
                // "began" gives TouchPhase.Began, and any other word gives Ended. The touch list
                // is emptied again at the end of the step.
                Input.touches = new[] { new Touch { phase = words[1] == "began" ? TouchPhase.Began : TouchPhase.Ended } };
                Host.Step(FrameTime);
                break;
            case "hit":
            case "stay":
                // The trigger message is sent without stepping a frame. Its effects show only
                // after a later command steps one.
                Hit(words[1], words[0] == "hit" ? "OnTriggerEnter2D" : "OnTriggerStay2D");
                break;
            case "wait":
                // The seconds are parsed with the invariant culture and divided by the frame
                // length. Math.Round rounds halves to even. A negative time gives no steps.
                for (int frames = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime); frames > 0; frames--)
                    Host.Step(FrameTime);
                break;
            case "offline":
            case "online":
                // Only reachability changes. No frame is stepped.
                Application.internetReachability = words[0] == "online" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            case "show":
                Show();
                break;
            default:
                // Any other first word is an object name. The method name and its single argument
                // are both optional and become null when missing.
                Event(words[0], words.ElementAtOrDefault(1), words.ElementAtOrDefault(2));
                break;
        }
    }

    // A press reaches only a shown, usable button: the click sound, then what the scene wires to it.
    void Click(string name)
    {
        Button button = FindButton(name);
        // The name must be a key in clicks. The button must be shown in the hierarchy and must be
        // both interactable and enabled.
        if (button == null || !clicks.ContainsKey(name) || !button.gameObject.activeInHierarchy || !button.interactable || !button.enabled)
        {
            Console.WriteLine(name + " can't be pressed");
            return;
        }
        // The click sound is requested before the button's action runs.
        gameInfo.UIClick();
        clicks[name]();
    }

    // The player's collider meets the first active, enabled collider with that tag.
    void Hit(string tag, string message)
    {
        // Only active objects are searched. Among several matches, the first in scene order is
        // used.
        Collider2D other = Object.FindObjectsOfType<Collider2D>().FirstOrDefault(collider => collider.enabled && collider.tag == tag);
        // The check uses the first Collider2D on the player, which is the trigger set in the
        // constructor.
        if (other == null || !gameInfo.player.activeInHierarchy || !gameInfo.player.GetComponent<Collider2D>().enabled)
        {
            Console.WriteLine("the player meets no " + tag);
            return;
        }
        foreach (MonoBehaviour behaviour in gameInfo.player.GetComponents<MonoBehaviour>())
            behaviour.GetType().GetMethod(message)?.Invoke(behaviour, new object[] { other });
    }

    // An animation or UI event: a public method of the object's components, or SetActive.
    void Event(string name, string method, string arg)
    {
        GameObject target = Find(name);
        // SetActive uses Find, so it can show an object that is currently hidden. bool.Parse
        // accepts true or false in any letter case and throws on other text.
        if (target != null && method == "SetActive")
        {
            target.SetActive(bool.Parse(arg));
            return;
        }
        foreach (MonoBehaviour behaviour in FindAll(name).SelectMany(gameObject => gameObject.GetComponents<MonoBehaviour>()))
        {
            // Only public methods are matched, by name and by a parameter count of 0 or 1. The
            // first behaviour on any object of that name that has one is called.
            MethodInfo found = behaviour.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (arg == null ? 0 : 1));
            if (found == null)
                continue;
            Type type = arg == null ? null : found.GetParameters()[0].ParameterType;
            // A Button parameter is found by object name. Any other type is converted from the
            // text, so an int parameter with "3" gets 3.
            found.Invoke(behaviour, arg == null ? null : new[] { type == typeof(Button) ? FindButton(arg) : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture) });
            return;
        }
        // This is also printed for a SetActive whose object is not found.
        Console.WriteLine("no " + name + " with " + method);
    }

    void Show()
    {
        // Only active objects are listed. Each line shows the world x and y, the local z rotation,
        // and the x scale.
        foreach (GameObject gameObject in Object.FindObjectsOfType<GameObject>())
        {
            Transform t = gameObject.transform;
            IEnumerable<string> states = gameObject.GetComponents<Component>().Select(Describe).Where(state => state != null);
            Console.WriteLine(FormattableString.Invariant($"{gameObject.name} at ({t.position.x:0.##}, {t.position.y:0.##}) turned {t.localRotation.eulerAngles.z:0.#} scale {t.localScale.x:0.##}: {string.Join(", ", states)}"));
        }
    }

    static string Describe(Component component)
    {
        // Case order matters. The AnimationSpeedOverTime case reads its Animation's clip speed,
        // while the Animation component itself falls to null. Components with no case, such as
        // Transform, return null and are left out of the line.
        return component switch
        {
            Text text => "text " + text.text,
            Image image => FormattableString.Invariant($"sprite {image.sprite?.name} alpha {image.color.a:0.##}"),
            Button button => button.interactable && button.enabled ? "usable" : "not usable",
            AudioSource audio => "audio " + audio.clip?.name + (audio.mute ? " muted" : "") + (audio.isPlaying ? " playing" : ""),
            AnimationSpeedOverTime scenery => FormattableString.Invariant($"clip speed {scenery.anim[scenery.clip.name].speed:0.###}"),
            Animator animator => "animator " + (animator.enabled ? animator.state + (animator.playback ? " frozen" : " playing") : "off"),
            Rigidbody2D body => FormattableString.Invariant($"velocity ({body.velocity.x:0.##}, {body.velocity.y:0.##}) gravity {body.gravityScale}"),
            Collider2D collider => collider.enabled ? "trigger" : "trigger off",
            VideoPlayer video => video.isPlaying ? "video playing" : "video stopped",
            _ => null,
        };
    }
}
