// The start: it does the host's part. It registers the two scenes, built here as the editor
// would have saved them, loads the menu and plays from typed commands, one a line, printing
// the screen after each.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Seconds per Engine.Step; each step adds it to Time.time, so "wait 1" runs about 50 frames.
    /// </summary>
    public const float FRAME = 0.02f;

    /// <summary>
    /// Prints the screen once before any input, then once after each command. The loop checks
    /// Engine.quit before reading, so no line is read after a command that calls Application.Quit.
    /// End of input, when ReadLine gives null, also stops it.
    /// </summary>
    public static void Main()
    {
        Start();
        Console.Write(Screen());
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            Command(line);
            Console.Write(Screen());
        }
    }

    /// <summary>
    /// The tests call this more than once. The new entries overwrite the old ones, and LoadScene
    /// drops the previous scene's objects, routines and repeats, but Time.time keeps counting. The
    /// single Step gives the menu's behaviours their Start call before the first command.
    /// </summary>
    public static void Start()
    {
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["SampleScene"] = SampleScene;
        SceneManager.LoadScene("Menu");
        Engine.Step(FRAME);
    }

    // wait S, left S, right S, click NAME, or a key pressed for one frame.
    public static void Command(string line)
    {
        // The line splits into at most two parts, so a name with spaces, such as "Start Game" or
        // "Fish 4", stays whole in words[1].
        string[] words = line.Trim().Split(' ', 2);
        switch (words[0]) {
            case "":
                return;
            case "wait":
            case "left":
            case "right":
                Input.horizontal = words[0] == "left" ? -1f : words[0] == "right" ? 1f : 0f;
                // Steps until the seconds are used up: "right 0.4" gives about 20 frames of 0.02 s
                // with the axis held at -1, 1 or 0. These commands return below, so they skip the
                // two extra frames at the end.
                for (float time = float.Parse(words[1], CultureInfo.InvariantCulture); time > 0f; time -= FRAME) {
                    Engine.Step(FRAME);
                }
                Input.horizontal = 0f;
                return;
            case "click":
                // Find sees only active objects, so a button inside a hidden menu counts as
                // absent.
                GameObject target = GameObject.Find(words[1]);
                if (target == null) {
                    Console.WriteLine("There is no " + words[1] + " to click.");
                } else if (target.GetComponent<Button>() != null) {
                    target.GetComponent<Button>().onClick.Invoke();
                } else {
                    target.SendMessage("OnMouseDown");
                }
                break;
            default:
                // Any other word is taken as a key name, such as "f", "e" or "escape". Step clears
                // keysDown at the end of every frame, so GetKeyDown sees the key only in the first
                // of the two frames below.
                Input.keysDown.Add(words[0]);
                break;
        }
        // the frame of the click or key, and one more, so that the screen shows what it led to
        Engine.Step(FRAME);
        Engine.Step(FRAME);
    }

    // Each visible object: its name, its x and the text or sprite it shows.
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "--- {0:0.00} s\n", Time.time));
        // Engine.objects keeps creation order, so the lines follow the order in which the scene
        // builder made the objects. Objects hidden directly or through a parent are left out.
        foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy)) {
            string text = o.GetComponent<TMP_Text>()?.text;
            Sprite sprite = o.GetComponent<SpriteRenderer>()?.sprite;
            // Objects with empty text and no sprite, such as bare containers or a cleared speech
            // text, get no line. The name is padded to 16 characters and x is right-aligned in 6
            // with two decimals.
            if (!string.IsNullOrEmpty(text) || sprite != null) {
                screen.AppendFormat(CultureInfo.InvariantCulture, "{0,-16} x {1,6:0.00}  {2}{3}\n", o.name, o.transform.position.x, text, sprite == null ? "" : " [" + sprite.name + "]");
            }
        }
        return screen.ToString();
    }

    static void Menu()
    {
        MenuButton<StartGameButton>("Start Game", 1f);
        MenuButton<QuitButton>("Quit", -1f);
    }

    /// <summary>
    /// Button is added before T. Command invokes the Button's onClick whenever one is present, so a
    /// click reaches T only through listeners on that event.
    /// </summary>
    static void MenuButton<T>(string name, float y) where T : MonoBehaviour
    {
        GameObject button = Text(name, null, 0f, y, name).gameObject;
        button.AddComponent<Button>();
        button.AddComponent<T>();
    }

    /// <summary>
    /// Sets every reference field by hand, as the saved scene would. FishingController's object is
    /// made first, and Step starts behaviours in Engine.objects order, so its Start runs before any
    /// other script's Start.
    /// </summary>
    static void SampleScene()
    {
        GameObject controllerObject = Make("FishingController", null, 0f, 0f);
        FishingController controller = controllerObject.AddComponent<FishingController>();
        // Three AudioSources sit on one object. GetComponent<AudioSource> would return only the
        // first, so each one is handed to the controller directly.
        controller.voice = controllerObject.AddComponent<AudioSource>();
        controller.casting = controllerObject.AddComponent<AudioSource>();
        controller.pullvoice = controllerObject.AddComponent<AudioSource>();
        controller.speed = 3;
        controller.narrativeAnimation = Make("Main Camera", null, 0f, 0f).AddComponent<Animator>();

        controller.fisherman = Art("Fisherman", null, 0f, -1f, "Fisherman").gameObject;
        controller.fisherman.AddComponent<Animator>();
        controller.fisherman.AddComponent<PlayerController>().fishingController = controllerObject;
        // A child of the fisherman at local 0,0, so Transform.position places the bubble wherever
        // the fisherman walks.
        controller.speechBubble = Make("Speech Bubble", controller.fisherman.transform, 0f, 0f);
        controller.speechBubble.AddComponent<LockToParent>();
        controller.speechText = Text("Speech Text", controller.speechBubble.transform, 0f, 0f, "");
        controller.description = Text("Description", null, 0f, 3f, "").gameObject;

        controller.bar = Make("Bar", null, 0f, 2f);
        // A child of Bar at local x 1. Bar sits at x 0, so the arrow's world x starts at 1.
        controller.arrow = Art("Arrow", controller.bar.transform, 1f, 0f, "Arrow").gameObject;
        controller.timer = Text("Timer", controller.bar.transform, 3.4f, 1f, "").gameObject;

        controller.fishDisplay = Make("Fish Display", null, 0f, 0f);
        controller.fishName = Text("Fish Name", controller.fishDisplay.transform, 0f, 1f, "").gameObject;
        controller.fishImage = Art("Fish Image", controller.fishDisplay.transform, 0f, 0f, null);
        controller.fishDescription = Text("Fish Description", controller.fishDisplay.transform, 0f, -1f, "").gameObject;

        // The parent of Money and FishDex. Deactivating this one object hides both, since
        // activeInHierarchy checks each parent.
        controller.UILayer = Make("UI Layer", null, 0f, 0f);
        controller.moneyUI = Make("Money", controller.UILayer.transform, -8f, 4f).AddComponent<TextMeshProUGUI>();
        controller.moneyUI.text = "0";
        GameObject fishDexButton = Make("FishDex", controller.UILayer.transform, 8f, 4f);
        fishDexButton.AddComponent<TextMeshProUGUI>().text = "FishDex";
        FishDexScript fishDex = fishDexButton.AddComponent<FishDexScript>();
        fishDex.fishingController = controllerObject;

        controller.fishDexMenu = Make("FishDex Menu", null, 0f, 0f);
        Transform menu = controller.fishDexMenu.transform;
        TextMeshPro fishDexText = Text("FishDex Text", menu, 0f, 3f, "");
        fishDex.fishDexText = fishDexText.gameObject;
        controller.fishDexCloseUp = Make("FishDex CloseUp", null, 0f, 0f);
        TextMeshPro closeUpName = Text("CloseUp Name", controller.fishDexCloseUp.transform, 0f, 1f, "");
        TextMeshPro closeUpDescription = Text("CloseUp Description", controller.fishDexCloseUp.transform, 0f, -1f, "");
        SpriteRenderer closeUpImage = Art("CloseUp Image", controller.fishDexCloseUp.transform, 0f, 0f, null);
        // Four slots spaced 2.5 apart around 0: x = 2.5i - 6.25 gives -3.75, -1.25, 1.25 and 3.75.
        for (int i = 1; i <= 4; i++) {
            GameObject slot = Make("Fish " + i, menu, 2.5f * i - 6.25f, 0f);
            PrefabFishDisplay display = slot.AddComponent<PrefabFishDisplay>();
            display.text = slot.AddComponent<TextMeshPro>();
            display.fishImage = slot.AddComponent<SpriteRenderer>();
            // Every slot shares the one dex text and the one close-up name, description and image.
            display.FishDexText = fishDexText;
            display.fishName = closeUpName.gameObject;
            display.fishDescription = closeUpDescription.gameObject;
            display.dexfishImage = closeUpImage;
        }
        // Neither page button has a Button, so a click reaches FishDexPageChange as OnMouseDown.
        // The two differ only in name and position.
        Text("Previous Page", menu, -6f, -3f, "<").gameObject.AddComponent<FishDexPageChange>().fishingController = controllerObject;
        Text("Next Page", menu, 6f, -3f, ">").gameObject.AddComponent<FishDexPageChange>().fishingController = controllerObject;
        ExitButton exit = Text("Exit", menu, 0f, -3f, "Exit").gameObject.AddComponent<ExitButton>();
        exit.fishingController = controllerObject;
        exit.description = controller.description;

        // Shop has no Button, so "click Shop" reaches StoreScript through OnMouseDown.
        controller.store = Text("Shop", null, -5f, -1f, "Shop").gameObject;
        StoreScript store = controller.store.AddComponent<StoreScript>();
        store.fishingController = controllerObject;
        store.storeKeeperDialogue = new[] { "Best supplies on this wharf" };
        store.storeMenu = Make("Store Menu", null, 0f, 0f);
        store.storeText = Text("Store Text", store.storeMenu.transform, 0f, 2f, "").gameObject;
        store.nextRodText = Text("Next Rod", store.storeMenu.transform, 0f, 1f, "").gameObject;
        store.nextRodCost = Text("Next Rod Cost", store.storeMenu.transform, 0f, 0f, "").gameObject;
        StoreBuyButton buy = Text("Buy", store.storeMenu.transform, 0f, -1f, "Buy").gameObject.AddComponent<StoreBuyButton>();
        buy.fishingController = controllerObject;
        buy.storeText = store.storeText;

        // the cloud prefab: an asset, not a part of the scene, so it is never active
        GameObject cloud = Art("Cloud", null, 0f, 0f, null).gameObject;
        // Inactive, so the Cloud on it never gets Start or Update. Instantiate in this engine
        // makes each clone active.
        cloud.SetActive(false);
        cloud.AddComponent<Cloud>().clouds = new[] { Resources.Load<Sprite>("Cloud1"), Resources.Load<Sprite>("Cloud2") };
        CloudSpawner spawner = Make("Cloud Spawner", null, 10f, 4f).AddComponent<CloudSpawner>();
        spawner.cloudPrefabs = new[] { cloud };
        spawner.Ysmall = 1f;
        spawner.Ylarge = 1f;
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are relative to the parent. With no
    /// parent they are world coordinates.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y)
    {
        GameObject made = new GameObject(name);
        made.transform.parent = parent;
        made.transform.localPosition = new Vector3(x, y, 0f);
        return made;
    }

    static TextMeshPro Text(string name, Transform parent, float x, float y, string text)
    {
        TextMeshPro made = Make(name, parent, x, y).AddComponent<TextMeshPro>();
        made.text = text;
        return made;
    }

    /// <summary>
    /// A null name leaves no sprite. Resources.Load also gives null when the png is missing, and
    /// such an object then never appears on Screen, since it has no text.
    /// </summary>
    static SpriteRenderer Art(string name, Transform parent, float x, float y, string sprite)
    {
        SpriteRenderer made = Make(name, parent, x, y).AddComponent<SpriteRenderer>();
        made.sprite = sprite == null ? null : Resources.Load<Sprite>(sprite);
        return made;
    }
}
