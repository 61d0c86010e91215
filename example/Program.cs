// Does the engine's part for the game: loads the settings data, builds the first scene and
// "GameScene", reads one command a line from standard input and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using Assets.SimpleAndroidNotifications.Helpers;
using Features.ScreenTap;
using General.RoundBooster;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Game.Start();
        string line;
        // The loop has no body because Command does the work; it stops when ReadLine returns null
        // at end of input or when Command returns false for "quit", and Quit runs after either.
        while ((line = Console.ReadLine()) != null && Game.Command(line))
        {
        }
        Game.Quit();
    }
}

public static class Game
{
    public static GlobalSettings Global { get; private set; }
    public static List<LocationSettings> Locations { get; private set; }

    public static void Start()
    {
        Engine.Reset();
        Global = LoadSettings<GlobalSettings>("GlobalSettings");
        // Locations are loaded in order, so Locations[0] and Locations[1] line up with the
        // location numbers BuildLocation uses.
        Locations = new List<LocationSettings> { LoadSettings<LocationSettings>("LocationSettings0"), LoadSettings<LocationSettings>("LocationSettings1") };
        // Each ornament gets a named active and inactive sprite after loading, so
        // OrnamentMenuElement has a sprite to show for either state.
        foreach (Ornament ornament in Locations.SelectMany(l => l.ornaments))
        {
            ornament.activeSprite = new Sprite { name = "activeSprite" };
            ornament.inActiveSprite = new Sprite { name = "inActiveSprite" };
        }
        // GameScene's builder is registered before the first scene is built, so it is known by
        // name from the first step on.
        Engine.AddScene("GameScene", BuildGameScene);
        Engine.Build(BuildFirstScene);
        // Steps at least once, then repeats while Engine.Loading is true, so the first command is
        // read only after loading has finished.
        do
        {
            Engine.Step();
        }
        while (Engine.Loading);
    }

    public static void Quit()
    {
        Engine.Send("OnApplicationQuit");
    }

    /// <summary>
    /// Runs one command; false once the program should quit.
    /// </summary>
    public static bool Command(string line)
    {
        // An empty or all-space line splits into no words, so FirstOrDefault gives null and the
        // null case does nothing; commands with arguments expect them to be present.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait":
                // Invariant culture keeps '.' as the decimal point on any machine: "wait 0.5"
                // passes 0.5 to Engine.Run.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                Console.WriteLine(Click(words[1]));
                break;
            case "tap":
                // X then Y, parsed like wait; one Engine.Step follows the tap before the next
                // command is read.
                Input.Tap(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                Engine.Step();
                break;
            case "show":
                Console.Write(Show());
                break;
            case "pause":
            case "resume":
                // Both commands send the same message, with true for "pause" and false for
                // "resume".
                Engine.Send("OnApplicationPause", words[0] == "pause");
                break;
            case "menu":
                RunContextMenu(words[1]);
                break;
            case "quit":
                return false;
            case null:
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
        return true;
    }

    public static string Click(string name)
    {
        // Takes the first active object with exactly that name that has a Button; same-named
        // objects without one are passed over.
        Button button = Engine.ActiveObjects().Where(go => go.name == name).Select(go => go.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button == null)
        {
            return "No button " + name;
        }
        // A non-interactable button is reported, not pressed, so its listeners do not run.
        if (!button.interactable)
        {
            return name + " is not interactable";
        }
        // Invoke runs the listeners directly, with no input event involved.
        button.onClick.Invoke();
        return "Clicked " + name;
    }

    public static string Show()
    {
        var screen = new StringBuilder();
        foreach (GameObject go in Engine.ActiveObjects())
        {
            // Text is checked before TextMeshPro; an object with neither adds no text line.
            string text = go.GetComponent<Text>()?.text ?? go.GetComponent<TextMeshPro>()?.text;
            Image image = go.GetComponent<Image>();
            Button button = go.GetComponent<Button>();
            if (text != null)
            {
                screen.AppendLine(go.name + ": " + text);
            }
            if (button != null)
            {
                // A button prints as "[name]", or "[name (off)]" when not interactable, plus its
                // sprite name if set, e.g. "[notificationsBtn] toggleNotificationsOn"; image is
                // read without a null check, so every Button needs an Image, which Wire and the
                // builders add.
                screen.AppendLine("[" + go.name + (button.interactable ? "]" : " (off)]") + (image.sprite != null ? " " + image.sprite.name : ""));
            }
            else if (image != null && image.fillAmount < 1f)
            {
                // Only a non-button image filled below 1 is printed, with two decimals: fillAmount
                // 0.25 gives "name: fill 0.25"; a full image prints nothing.
                screen.AppendLine(go.name + ": fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            }
        }
        return screen.ToString();
    }

    /// <summary>
    /// Runs the [ContextMenu] methods of that name, as the editor does.
    /// </summary>
    private static void RunContextMenu(string name)
    {
        // Targets are every component on the scene's objects plus Global and each location
        // settings object, so menu methods on the settings can run too.
        IEnumerable<object> targets = Engine.SceneObjects().SelectMany(go => go.GetComponents<Component>()).Concat(new object[] { Global }).Concat(Locations);
        // ToArray takes the list before any method runs, so a method that adds or removes objects
        // does not change what is enumerated.
        foreach (object target in targets.ToArray())
        {
            foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Methods without the attribute give null, which never equals the name; every
                // matching method on every target runs, public or not.
                if (method.GetCustomAttribute<UnityEngine.ContextMenu>()?.menuItem == name)
                {
                    method.Invoke(target, null);
                }
            }
        }
    }

    private static T LoadSettings<T>(string name) where T : ScriptableObject
    {
        // Settings come from resources embedded in GameManager's assembly: "LocationSettings0"
        // reads "Settings.LocationSettings0.json"; IncludeFields lets the serializer fill public
        // fields, not only properties.
        using var stream = typeof(GameManager).Assembly.GetManifestResourceStream("Settings." + name + ".json");
        T settings = JsonSerializer.Deserialize<T>(stream, new JsonSerializerOptions { IncludeFields = true });
        settings.name = name;
        return settings;
    }

    private static void BuildFirstScene()
    {
        GameObject gameManager = Obj("GameManager");
        // The Preloader is a child of GameManager and is handed to it as loadingScreen, together
        // with the loaded settings.
        Preloader preloader = Wire<Preloader>(Obj("Preloader", gameManager));
        Wire<GameManager>(gameManager, ("loadingScreen", preloader), ("globalSettings", Global), ("locationSettings", Locations));
        Wire<EventManager>(Obj("EventManager"));
        // AudioManager, NotificationsManager and AdvertisementManager derive from Singleton, whose
        // Awake keeps their objects across scene loads.
        Wire<AudioManager>(Obj("AudioManager"));
        Wire<VibrationsManager>(Obj("VibrationsManager"));
        Wire<NotificationsManager>(Obj("NotificationsManager"));
        Wire<AnalyticsManager>(Obj("AnalyticsManager"));
        Wire<AdvertisementManager>(Obj("AdvertisementManager"));
    }

    private static void BuildGameScene()
    {
        Obj("Main Camera").AddComponent<Camera>();
        // Both locations are built inactive and passed to LocationsManager as one list, index
        // equal to location number.
        var locations = new List<GameObject> { BuildLocation(0), BuildLocation(1) };
        Wire<LocationsManager>(Obj("LocationsManager"), ("locations", locations));

        GameObject canvas = Obj("Canvas");
        // lvlUpBtn exists because Wire names each child it creates after its field; here it is
        // hidden from the start.
        Wire<TopBar>(Obj("TopBar", canvas)).transform.Find("lvlUpBtn").gameObject.SetActive(false);

        UpgradeButtons upgradeButtons = Wire<UpgradeButtons>(Obj("UpgradeButtons", canvas), ("levelUpTextPrefab", Prefab("levelUpText", typeof(Text))));
        foreach (string button in new[] { "upgradeSpeedBtn", "upgradeTicketBtn", "upgradeSlidesBtn" })
        {
            // Each upgrade button is a child Wire made for that field; Level and Price Texts are
            // added under it.
            GameObject upgrade = upgradeButtons.transform.Find(button).gameObject;
            Obj(button + "Level", upgrade).AddComponent<Text>();
            Obj(button + "Price", upgrade).AddComponent<Text>();
        }

        UpgradeMenu upgradeMenu = Wire<UpgradeMenu>(Obj("UpgradeMenu", canvas), ("levelUpPrefab", Prefab("levelUp", typeof(Text))));
        foreach (string button in new[] { "uLobbyCapacityBtn", "uQueueCapacityBtn", "uQueueFrequencyBtn" })
        {
            // menuPanel is a GameObject field, so Wire put the buttons declared after it inside
            // it, hence the two-step Find.
            Obj(button + "Price", upgradeMenu.transform.Find("menuPanel").Find(button).gameObject).AddComponent<Text>();
        }

        // The row prefab is wired first so its Text, Image and Button children exist before
        // OrnamentsMenu receives it.
        GameObject ornamentRow = Prefab("ornamentRow");
        Wire<OrnamentMenuElement>(ornamentRow);
        Wire<OrnamentsMenu>(Obj("OrnamentsMenu", canvas), ("menuElementPrefab", ornamentRow));

        LocationsMenu locationsMenu = Wire<LocationsMenu>(Obj("LocationsMenu", canvas));
        foreach (LocationParameters location in Global.locations)
        {
            // One button per entry in Global.locations, named from its number, e.g.
            // "location1Btn", under LocationsMenu's panel.
            GameObject locationButton = Obj("location" + location.number + "Btn", locationsMenu.transform.Find("panel").gameObject);
            locationButton.AddComponent<Image>();
            // The Image goes on before the Button, as Show expects; the label Text left null is
            // then made by Wire as a child.
            Wire<LocationButton>(locationButton, ("locationNumber", location.number), ("button", locationButton.AddComponent<Button>()));
        }

        SettingsMenu settingsMenu = Wire<SettingsMenu>(Obj("SettingsMenu", canvas));
        Obj("Version", settingsMenu.transform.Find("menuPanel").gameObject).AddComponent<Text>().text = "1.0";
        // The notifications button gets a named sprite so Show can print one for it.
        settingsMenu.transform.Find("menuPanel").Find("notificationsBtn").GetComponent<Image>().sprite = new Sprite { name = "toggleNotificationsOn" };

        GameObject drone = Obj("Drone", canvas);
        Button droneBtn = Obj("droneBtn", drone).AddComponent<RectTransform>().gameObject.AddComponent<Button>();
        droneBtn.gameObject.AddComponent<Image>();
        droneBtn.interactable = false;
        // Three waypoints under the Drone at x 0, 300 and 600, all at y 800; the drone button
        // starts non-interactable.
        Transform[] waypoints = Enumerable.Range(0, 3).Select(i => Obj("waypoint" + i, drone, position: new Vector3(i * 300f, 800f, 0f)).transform).ToArray();
        Wire<Drone>(drone, ("droneBtn", droneBtn), ("droneTransform", droneBtn.transform), ("waypoints", waypoints), ("period", 60f));

        Wire<PassiveIncome>(Obj("PassiveIncome", canvas));
        Wire<Rate>(Obj("Rate", canvas));
        Wire<BoostButtons>(Obj("BoostButtons", canvas));
        Wire<NewSlidePanel>(Obj("NewSlidePanel", canvas));
        Wire<LevelUpPanel>(Obj("LevelUpPanel", canvas));

        GameObject roundBooster = Obj("RoundBoosterManager", canvas);
        // The booster panel is an inactive child named "parent" with an Animator, passed to
        // RoundBoosterManager under that same field name.
        GameObject boosterPanel = Obj("parent", roundBooster, false);
        boosterPanel.AddComponent<Animator>();
        // Each booster is its own child named after its type, with Duration 30.
        var boosters = new List<BoosterBase> { Booster<ProfitBooster>(roundBooster), Booster<SpeedBooster>(roundBooster), Booster<CustomersBusBooster>(roundBooster) };
        Wire<RoundBoosterManager>(roundBooster, ("boosters", boosters), ("parent", boosterPanel));
        // RoundBoosterTimer is added without Wire, so its fields keep their defaults.
        roundBooster.AddComponent<RoundBoosterTimer>();
        Wire<ShiningStars>(roundBooster, ("starPrefab", Prefab("star", typeof(RectTransform), typeof(Image))), ("parent", Obj("stars", roundBooster).transform), ("rangeX", 100f), ("rangeY", 100f));
        Button watchVideo = Obj("watchVideoBtn", boosterPanel).AddComponent<Button>();
        watchVideo.gameObject.AddComponent<Image>();
        // The watch-video button's listener is added by hand, bound to the RoundBoosterManager on
        // this object.
        watchVideo.onClick.AddListener(roundBooster.GetComponent<RoundBoosterManager>().OnClick_WatchVideo);

        Wire<CoinSplashEffect>(Obj("CoinSplashEffect", canvas));
        GameObject tapObj = Prefab("tapObj");
        // ScreenTap gets the ScreenTapObject component of the tapObj prefab, not the GameObject
        // itself.
        Wire<ScreenTap>(Obj("ScreenTap", canvas), ("tapObj", Wire<ScreenTapObject>(tapObj)), ("canvasTransform", canvas.transform));
        Wire<DebugTimer>(Obj("DebugTimer", canvas));
        Wire<Popup>(Obj("Popup", canvas));
    }

    private static GameObject BuildLocation(int number)
    {
        LocationSettings settings = Locations[number];
        // The location root starts inactive, and its packs and slides are built inactive too.
        GameObject location = Obj("Location" + number, active: false);

        var packs = new List<GameObject>();
        for (int p = 0; p < 3; p++)
        {
            GameObject pack = Obj("SlidePack" + p, location, false);
            for (int s = 0; s < 3; s++)
            {
                // Three slides side by side: s 0, 1, 2 give x -5, 0, 5.
                float x = (s - 1) * 5f;
                GameObject slide = Obj("Slide" + s, pack, false);
                // Paths run forward along z: entrance 0 to 1, slide 2 to 10 while y drops from 3
                // to 0, swimming 11 to 13, exit at 16.
                Wire<Slide>(slide,
                    ("entrancePath", Path(slide, "entrance", new Vector3(x, 0f, 0f), new Vector3(x, 3f, 1f))),
                    ("slidePath", Path(slide, "slide", new Vector3(x, 3f, 2f), new Vector3(x, 1.5f, 6f), new Vector3(x, 0f, 10f))),
                    ("swimmingPath", Path(slide, "swimming", new Vector3(x, 0f, 11f), new Vector3(x, 0f, 13f))),
                    ("exit", Obj("exit", slide, position: new Vector3(x, 0f, 16f)).transform));
            }
            packs.Add(pack);
        }
        List<Image> exitIndicators = Enumerable.Range(0, 3).Select(i => Obj("exitIndicator" + i, location).AddComponent<Image>()).ToList();

        GameObject customer = Prefab("Customer", typeof(NavMeshAgent), typeof(Customer));
        Obj("Model", customer).AddComponent<Animator>();
        Obj("SpeedParticles", customer);
        Obj("SpeedParticlesStars", customer);
        GameObject coin = Prefab("Coin");
        Obj("coinText", coin).AddComponent<TextMeshPro>();
        Obj("coinSprite", coin).AddComponent<SpriteRenderer>();
        GameObject splash = Prefab("Splash");
        Obj("splash", splash).AddComponent<ParticleSystem>();
        Obj("drops", splash).AddComponent<ParticleSystem>();

        // Components go on the location in this order; CustomerQueue's Start reads the spawner's
        // settings and uses the pool and lobby on the same object.
        Wire<CustomerSpawner>(location, ("locationSettings", settings), ("slidesByLevel", packs), ("exitIndicators", exitIndicators));
        Wire<Lobby>(location);
        Wire<CustomersObjectPool>(location, ("customerPrefabs", new List<GameObject> { customer }), ("coinPrefab", coin), ("splashesPrefab", splash));
        // The line runs back from firstPlace at z -8 in steps of -1.5, so place 2 is at z -11;
        // customers appear at z -20 and walk to the lobby door at z -5.
        Wire<CustomerQueue>(location,
            ("spawnPoint", Obj("spawnPoint", location, position: new Vector3(0f, 0f, -20f)).transform),
            ("firstPlace", Obj("firstPlace", location, position: new Vector3(0f, 0f, -8f)).transform),
            ("placeSpacing", new Vector3(0f, 0f, -1.5f)),
            ("lobbyDoor", Obj("lobbyDoor", location, position: new Vector3(0f, 0f, -5f)).transform));
        return location;
    }

    private static List<Transform> Path(GameObject slide, string name, params Vector3[] points)
    {
        // Children are named name plus index, e.g. "slide0" to "slide2", in point order.
        return points.Select((point, i) => Obj(name + i, slide, position: point).transform).ToList();
    }

    private static T Booster<T>(GameObject parent) where T : BoosterBase, new()
    {
        return Wire<T>(Obj(typeof(T).Name, parent), ("Duration", 30f));
    }

    private static GameObject Obj(string name, GameObject parent = null, bool active = true, Vector3? position = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            // With worldPositionStays false the child keeps its local values; position below is
            // then set as a world position.
            go.transform.SetParent(parent.transform, false);
        }
        if (position.HasValue)
        {
            go.transform.position = position.Value;
        }
        // Activation is set last, after parenting and position.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// An asset outside the scene, such as a prefab, with the given components.
    /// </summary>
    private static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = Obj(name);
        foreach (Type type in components)
        {
            AddComponent(go, type);
        }
        Engine.Asset(go);
        return go;
    }

    private static object AddComponent(GameObject go, Type type)
    {
        // Calls GameObject.AddComponent<T> through reflection, for types known only at run time.
        return typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
    }

    /// <summary>
    /// Adds a script, sets the given serialized fields, then fills the other empty ones with new
    /// children named after their fields, as a scene's author would: a GameObject field is a
    /// hidden panel, and the UI fields after it go inside it.
    /// </summary>
    private static T Wire<T>(GameObject go, params (string field, object value)[] values) where T : MonoBehaviour, new()
    {
        T script = go.AddComponent<T>();
        // Only public or [SerializeField] instance fields count, sorted by metadata token, which
        // follows declaration order; the panel rule below depends on that order.
        FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))).OrderBy(f => f.MetadataToken).ToArray();
        foreach ((string field, object value) in values)
        {
            // Given values are set first, so the fill loop sees them as non-null and keeps them; a
            // name that matches no field makes First throw.
            fields.First(f => f.Name == field).SetValue(script, value);
        }

        // container is where new Transform and Component children go: go itself until a GameObject
        // field supplies a panel.
        GameObject container = go;
        foreach (FieldInfo field in fields)
        {
            Type type = field.FieldType;
            object value = field.GetValue(script);
            // Value-type fields are never null here, and null fields of other types, such as lists
            // or strings, are left as they are.
            if (value != null)
            {
                // A GameObject passed in that is already a direct child of go also becomes the
                // container.
                if (value is GameObject panel && panel.transform.parent == go.transform)
                {
                    container = panel;
                }
            }
            else if (type == typeof(Sprite) || type == typeof(AudioClip))
            {
                // A missing Sprite or AudioClip gets a new empty asset named after its field, e.g.
                // openPanelSfx.
                var asset = (UnityEngine.Object)Activator.CreateInstance(type);
                asset.name = field.Name;
                field.SetValue(script, asset);
            }
            else if (type == typeof(GameObject))
            {
                // A null GameObject field becomes an inactive child of go and the container for
                // later fields: in LevelUpPanel, "panel" is made hidden, then newLevelTxt and
                // closeBtn go inside it.
                container = Obj(field.Name, go, false);
                field.SetValue(script, container);
            }
            else if (type == typeof(Transform))
            {
                field.SetValue(script, Obj(field.Name, container).transform);
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject child = Obj(field.Name, container);
                if (type == typeof(Button))
                {
                    // A Button child gets an Image first, as Show needs.
                    child.AddComponent<Image>();
                }
                field.SetValue(script, AddComponent(child, type));
            }
        }
        return script;
    }
}
