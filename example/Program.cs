// The host's part of Major Tom: builds the objects that the game's scene holds, with placeholder art and sounds,
// then runs frames on typed commands, one a line, until the input ends:
//   click Type.Method   what a UI button does      press, release   touch down / up at the centre of the screen
//   key Space           a key pressed              wait S           runs S seconds of frames
//   show                prints the screen on display, the texts, the sounds and where things are
// An optional first argument seeds Random.
using System;
using System.Globalization;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class MajorTomScene {
    public static void Main(string[] args) {
        // A first argument that is not an integer makes int.Parse throw before anything is built.
        // With no argument, the random generator keeps its own unseeded state.
        Build(args.Length > 0 ? int.Parse(args[0]) : (int?)null);
        // ReadLine returns null only when input ends, so a blank line still goes to Command, which
        // ignores it.
        string line;
        while ((line = Console.ReadLine()) != null) Command(line);
    }

    public static void Build(int? seed = null) {
        // Reset destroys every existing object and clears coroutines, contacts, input and the
        // frame count. Build can therefore run again and start from the same empty scene.
        Engine.Reset();
        // Seeding comes before any object exists. With the same seed and the same commands, every
        // random draw after this repeats from run to run.
        if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
        Physics2D.gravity = new Vector2(0, -19.6f);

        // Camera.main, which Show uses, finds the camera by the MainCamera tag.
        GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioSource)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.GetComponent<AudioSource>().clip = new AudioClip { name = "Music" };
        camera.GetComponent<AudioSource>().Play();
        GameObject background = new GameObject("Background", typeof(SpriteRenderer), typeof(ScaleToScreenSize));
        // SetParent with false keeps the local values, so the local z of 20 puts the background at
        // world z 10, past the game plane at z 0 as seen from the camera at z -10.
        background.transform.SetParent(camera.transform, false);
        background.transform.localPosition = new Vector3(0, 0, 20);
        background.GetComponent<ScaleToScreenSize>().animateAlpha = true;
        background.GetComponent<ScaleToScreenSize>().update = true;

        GameObject tom = new GameObject("_Major_Tom", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(SpriteRenderer), typeof(Player));
        tom.transform.position = new Vector3(0, 3.5f, 0);
        // A gravity scale of zero keeps the stub physics from pulling Tom down, whatever
        // Physics2D.gravity is, until the scale or his velocity changes.
        tom.GetComponent<Rigidbody2D>().gravityScale = 0;
        tom.GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 1f);
        new GameObject("Animation_Test", typeof(Animator), typeof(AnimationTest));
        // Show finds the holders by these exact names, and reads the planet list as the children
        // of _Planet Holder.
        new GameObject("_Planet Holder");
        new GameObject("_Atom Holder");

        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        string[] screens = { "Menu", "Upgrades", "Options", "Game", "Death", "Goals" };
        // The order of screens matters. The transforms below are taken from groups by index (0
        // Menu, 1 Upgrades, 3 Game, 4 Death, 5 Goals), and only Menu's tween goes Left. Each
        // screen is a full-screen rect centred at (640, 360), the same 1280 x 720 as Screen.
        TweenGroup[] groups = screens.Select((s, i) => new TweenGroup { name = s, tweens = new[] { new TweenItem {
            transform = Ui<RectTransform>(s + "_Screen", canvas, 640, 360, 1280, 720), direction = i == 0 ? TweenDirection.Left : TweenDirection.Right,
            ease = Ease.OutQuad, speed = 0.4f } } }).ToArray();
        Transform menu = groups[0].tweens[0].transform, upgrades = groups[1].tweens[0].transform, game = groups[3].tweens[0].transform,
            death = groups[4].tweens[0].transform, goals = groups[5].tweens[0].transform;
        Ui<Image>("Menu_Background", menu, 640, 360, 1280, 720);
        Ui<UIRotator>("Menu_Planet", menu, 640, 420, 300, 300);
        Ui<UIThrobber>("Play_Button", menu, 640, 160, 300, 100);
        Ui<Text>("AtomBankText", upgrades, 640, 640, 400, 60);
        string[] upgradeNames = { "Jump", "Multiplier", "Magnet" };
        // Each upgrade gets a column at x = 320 + 320 * i, so Jump, Multiplier and Magnet sit at
        // 320, 640 and 960. Each has four icon sprites, named like Jump_Icon_0 to Jump_Icon_3.
        UpgradeItem[] items = upgradeNames.Select((u, i) => new UpgradeItem {
            info = Ui<Text>(u + "_Price_Text", upgrades, 320 + 320 * i, 200, 200, 50),
            levelIndicator = Ui<Image>(u + "_Level_Image", upgrades, 320 + 320 * i, 300, 200, 50),
            iconImage = Ui<Image>(u + "_Icon_Image", upgrades, 320 + 320 * i, 420, 150, 150),
            UpgradeIcons = Art(u + "_Icon_", 4) }).ToArray();
        Ui<Image>("Atoms_Counter_Img", game, 60, 660, 60, 60);
        Text meters = Ui<Text>("MetersText", game, 1100, 660, 200, 60), atoms = Ui<Text>("AtomsText", game, 160, 660, 200, 60);
        string[] stats = { "Best_Meters_Text", "Best_Atoms_Text", "Final_Meters_Text", "Final_Atoms_Text", "Bank_Text" };
        // The death stats stack downwards 100 apart, at y 600, 500, 400, 300 and 200. The three
        // goal lines below sit at 450, 300 and 150.
        for (int i = 0; i < stats.Length; i++) Ui<Text>(stats[i], death, 640, 600 - 100 * i, 600, 60);
        for (int i = 1; i <= 3; i++) Ui<Text>("Goal_Description_" + i, goals, 640, 600 - 150 * i, 900, 60);
        // The banner hangs on the canvas itself, not under a screen, and starts hidden at alpha 0.
        CanvasGroup banner = Ui<CanvasGroup>("Achievement_Image", canvas, 640, 650, 600, 80);
        banner.alpha = 0;
        Ui<Text>("_Achievement_Data_Text", banner.transform, 640, 650, 580, 60);

        // Show reads these groups back from the manager to print which screens are on.
        new GameObject("_Interface Manager", typeof(InterfaceManager)).GetComponent<InterfaceManager>().tweenGroups = groups;

        // Prefab hands the object back inactive, so it serves as a template.
        GameObject fireBall = Prefab("FireBall", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(FireBall));
        fireBall.tag = "Fireball";
        fireBall.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        GameObject gameObject = new GameObject("_Game", typeof(AudioSource), typeof(Game));
        gameObject.GetComponent<AudioSource>().volume = 0.2f;
        gameObject.GetComponent<Game>().visuals = new VisualSettings {
            planetSprites = Art("Planet_", 3),
            atoms = new[] { Prefab("Atom", typeof(SpriteRenderer), typeof(Animator)), Prefab("Special_Atom", typeof(SpriteRenderer), typeof(Animator)) },
            FireBall = fireBall,
            ShootingStar = Prefab("Shooting_Star", typeof(SpriteRenderer)),
            upgradeVisuals = new UpgradeVisuals { levelIndicators = Art("Level_", 4), items = items },
            MetersText = meters,
            AtomsText = atoms,
            atomSounds = Enumerable.Range(1, 3).Select(i => new AudioClip { name = "Atom_" + i }).ToArray(),
            JumpSound = new AudioClip { name = "Jump" }
        };
        // One frame runs here so that the behaviours just built get Awake, Start and a first
        // FixedUpdate and Update before any command is read.
        Engine.Step();
    }

    /// <summary>
    /// The position is set after SetParent and in world terms, so x and y are screen pixels
    /// whatever the parent is; Jump_Price_Text, for one, lands at (320, 200). The cast needs the
    /// transform to be a RectTransform, which the component list asks for.
    /// </summary>
    static T Ui<T>(string name, Transform parent, float x, float y, float width, float height) where T : Component {
        GameObject go = new GameObject(name, typeof(RectTransform), typeof(T));
        RectTransform rect = (RectTransform)go.transform;
        rect.SetParent(parent);
        rect.position = new Vector3(x, y, 0);
        rect.sizeDelta = new Vector2(width, height);
        return go.GetComponent<T>();
    }

    /// <summary>
    /// The sprite and the controller take the object's name, so Show's output names the art. Each
    /// is set only if that component was asked for.
    /// </summary>
    static GameObject Prefab(string name, params Type[] components) {
        GameObject go = new GameObject(name, components);
        if (go.GetComponent<SpriteRenderer>() != null) go.GetComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        if (go.GetComponent<Animator>() != null) go.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = name };
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Art("Planet_", 3) gives the sprites Planet_0, Planet_1 and Planet_2.
    /// </summary>
    static Sprite[] Art(string name, int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();

    /// <summary>
    /// Commands change state directly, and frames pass only in wait. A press, key or click is
    /// therefore seen by behaviours only in the frames that a later wait runs.
    /// </summary>
    public static void Command(string line) {
        // Empty entries are dropped, so extra spaces do no harm. A blank line has no first word
        // and lands in case null.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault()) {
            case null: break;
            case "click":
                string[] names = words[1].Split('.');
                // The type name is looked up in the assembly that holds Game, and the first object
                // of that type in the scene is the target. Only a public parameterless method
                // matches. If the type, the object or the method is missing, the command prints no
                // button.
                Type type = typeof(Game).Assembly.GetType(names[0]);
                Object target = type == null ? null : Object.FindObjectOfType(type);
                System.Reflection.MethodInfo method = type?.GetMethod(names[1], Type.EmptyTypes);
                if (target == null || method == null) Console.WriteLine("no button " + words[1]);
                else method.Invoke(target, null);
                break;
            case "press":
                // Integer division puts the touch at (640, 360) on the 1280 x 720 screen. A second
                // press without a release raises no new down event, because SetMouseButton ignores
                // a state it already has.
                Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
                Input.SetMouseButton(true);
                break;
            case "release": Input.SetMouseButton(false); break;
            // Case is ignored, so key space works, while an unknown name makes Enum.Parse throw
            // ArgumentException. The key counts as pressed only until the end of the next frame,
            // when EndFrame clears it.
            case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1], true)); break;
            // Invariant culture makes 0.5 parse the same on every machine. Run rounds seconds
            // times 60 to whole frames, so wait 0.5 runs 30 frames and wait 0.001 runs none.
            case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "show": Show(); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    static void Show() {
        // Prints the names of the groups whose _OnScreen is true, joined by commas, and nothing
        // after the label when no group is on.
        Console.WriteLine("screen: " + string.Join(", ", Object.FindObjectOfType<InterfaceManager>().tweenGroups.Where(g => g._OnScreen).Select(g => g.name)));
        foreach (Text t in Object.FindObjectsOfType<Text>()) Console.WriteLine("  " + t.gameObject.name + ": " + t.text);
        // Images without a sprite are left out.
        foreach (Image i in Object.FindObjectsOfType<Image>().Where(i => i.sprite != null)) Console.WriteLine("  " + i.gameObject.name + ": sprite " + i.sprite.name);
        foreach (AudioSource a in Object.FindObjectsOfType<AudioSource>())
            Console.WriteLine(F("  sound {0}: volume {1:F1}, {2}, {3} one-shots", a.gameObject.name, a.volume, a.isPlaying ? "playing" : "not playing", a.oneShots.Count));
        Transform player = GameObject.Find("_Major_Tom").transform, planets = GameObject.Find("_Planet Holder").transform;
        // A parent means Tom stands on a planet. The planet number is the parent's index among its
        // siblings, which matches the planet list below when the parent sits under _Planet Holder.
        Console.WriteLine(F("  player at {0}, {1}", player.position, player.parent == null ? "in the air" : "on planet " + player.parent.GetSiblingIndex()));
        // Animators whose current state has an empty name are skipped.
        foreach (Animator a in Object.FindObjectsOfType<Animator>().Where(a => a.GetCurrentAnimatorStateInfo(0).name != ""))
            Console.WriteLine("  animation " + a.gameObject.name + ": " + a.GetCurrentAnimatorStateInfo(0).name);
        for (int i = 0; i < planets.childCount; i++) Console.WriteLine(F("  planet {0} at {1}, size {2:F2}", i, planets.GetChild(i).position, planets.GetChild(i).localScale.x));
        foreach (FireBall f in Object.FindObjectsOfType<FireBall>()) Console.WriteLine(F("  fireball at {0}", f.transform.position));
        foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b is ScaleToScreenSize || b is UIRotator || b is UIThrobber)) {
            // The angle comes from turning the x axis by the rotation: a 90 degree turn about z
            // maps it to (0, 1), and Atan2(1, 0) gives 90. Objects without a SpriteRenderer report
            // alpha 1.
            Vector3 right = b.transform.rotation * Vector3.right;
            Console.WriteLine(F("  {0}: angle {1:F1}, scale {2}, alpha {3:F2}", b.gameObject.name, Mathf.Atan2(right.y, right.x) * Mathf.Rad2Deg,
                b.transform.localScale, b.GetComponent<SpriteRenderer>()?.color.a ?? 1));
        }
        Camera camera = Camera.main;
        Console.WriteLine(F("  camera at {0}, size {1:F2}", camera.transform.position, camera.orthographicSize));
    }

    /// <summary>
    /// Invariant culture keeps a decimal point in every printed number, whatever the machine's
    /// locale.
    /// </summary>
    static string F(string format, params object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);
}
