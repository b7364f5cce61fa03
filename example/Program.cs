// The host's part that Unity plays for the game: builds the scenes when they load and runs the
// frames with typed input (see README).
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Order matters: BuildLevel adds one Threeparts per name in this order, so a name's index here
    /// is also its index in items.differentPieces.
    /// </summary>
    static readonly string[] foods = { "Avocado", "Bacon", "Pepper", "BlueCheese", "Bread", "Cheese", "Egg",
        "Ham", "Pickle", "Pineaple", "Roast", "Salad", "Salmon", "Tomato" };
    /// <summary>
    /// Entries of the form Name:x,y, one piece each, read again by every level build.
    /// </summary>
    static string[] layout;

    public static void Main(string[] args)
    {
        // Begin has already loaded the Start scene, so commands act on it from the first line
        // read.
        Begin(args);
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Command(line);
    }

    /// <summary>Takes the layout (Name:x,y ...) and loads the Start scene.</summary>
    public static void Begin(params string[] args)
    {
        // With no arguments, four pieces fill a 2 by 2 grid, e.g. "Ham:1,1" puts a Ham piece at x
        // 1, y 1.
        layout = args.Length > 0 ? args : new[] { "Bread:0,0", "Cheese:1,0", "Ham:1,1", "Bread:0,1" };
        // Must be set before the load, since the scene load at the end of a frame calls
        // sceneBuilder with the scene name.
        Engine.sceneBuilder = Build;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Start");
        // LoadScene only marks the scene as pending, so this frame is what builds Start; its Start
        // methods run on the next frame.
        Engine.Frame();
    }

    /// <summary>One input command, then one frame: wait S, down X Y, up X Y, key NAME, click NAME.</summary>
    public static void Command(string line)
    {
        // Text after '#' is dropped, so "down 500 500 # tap" gives down, 500 and 500; a blank or
        // comment-only line does nothing.
        var w = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        Engine.Log("> " + string.Join(" ", w));
        // wait runs Math.Round(S * 60) frames, e.g. "wait 0.5" runs 30; an unknown word is only
        // logged and gets one frame.
        if (w[0] == "wait") Engine.Run(float.Parse(w[1]));
        else if (w[0] == "down" || w[0] == "up") Engine.Mouse(w[0] == "down", float.Parse(w[1]), float.Parse(w[2]));
        else if (w[0] == "key") Engine.Key(Enum.Parse<KeyCode>(w[1]));
        else if (w[0] == "click") Engine.Click(w[1]);
        // Mouse and key input is cleared at the end of a frame, so each input command must get
        // this frame to be seen.
        if (w[0] != "wait") Engine.Frame();
    }

    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        // A null parent makes a root object; a new object sits at the origin, so parenting keeps
        // it there.
        go.transform.parent = parent?.transform;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Called on every scene load; a name that is neither Start nor a level from 1 to
    /// ConstValue.TotleLevel builds nothing.
    /// </summary>
    static void Build(string scene)
    {
        if (scene == "Start")
        {
            var breadMgr = new GameObject("BreadMgr");
            breadMgr.AddComponent<BreadMgr>().bread = new Mesh { name = "Bread bitten" };
            breadMgr.AddComponent<SoundControl>();
            new GameObject("Ads").AddComponent<Ads>();
            var skip = new GameObject("SkipCanvas").AddComponent<SkipCanvas>();
            // The skip button starts inactive.
            skip.btnGO = Child(skip.gameObject, "SkipBtn", false);
            skip.btnGO.AddComponent<Button>().onClick = skip.SkipBtn;
            new GameObject("StartScene").AddComponent<StartScene>();
        }
        else if (int.TryParse(scene, out var level) && level >= 1 && level <= ConstValue.TotleLevel) BuildLevel();
    }

    static void BuildLevel()
    {
        // The tag lets Camera.main find it; at z -10 it looks along +z at the pieces.
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        var ground = new GameObject("ground") { tag = "ground" };
        // A wide, thin box behind the pieces, which sit at z -2.
        ground.AddComponent<BoxCollider>().size = new Vector3(20, 20, 0.2f);
        ground.AddComponent<MeshRenderer>();
        ground.transform.position = new Vector3(0, 0, 0.15f);

        var items = new GameObject("Sandwitch_items").AddComponent<Sandwitch_items>();
        foreach (var food in foods)
            items.differentPieces.Add(new Threeparts { partName = food, parts = { new Mesh { name = food }, new Mesh { name = food + " bite 1" }, new Mesh { name = food + " bite 2" } } });
        foreach (var entry in layout)
        {
            // "Ham:1,1" gives the name Ham and the coordinates 1 and 1; an entry with no ':'
            // throws.
            var (name, at) = (entry.Split(':')[0], entry.Split(':')[1].Split(','));
            var piece = new GameObject(name) { tag = "item" };
            piece.transform.position = new Vector3(float.Parse(at[0]), float.Parse(at[1]), -2);
            piece.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 0.3f);
            // Each piece starts with the unbitten mesh of its food; Onion takes Tomato's meshes,
            // and a name missing from foods gives index -1, which throws.
            Child(piece, "mesh").AddComponent<MeshFilter>().mesh = items.differentPieces[Array.IndexOf(foods, name == "Onion" ? "Tomato" : name)].parts[0];
            var effects = Child(piece, "Effects").AddComponent<Effects>();
            effects.eatParticles = Child(effects.gameObject, name + " eat");
            effects.eatParticles.AddComponent<ParticleSystem>();
            effects.foldParticles = Child(effects.gameObject, name + " fold");
            effects.foldParticles.AddComponent<ParticleSystem>();
            piece.AddComponent<Control>();
            items.items.Add(piece);
        }
        // plate, endEffect and nom are inactive root objects.
        items.plate = Child(null, "plate", false);
        items.plate.AddComponent<Animator>().enabled = false;
        items.cameraObj = cam;
        items.endEffect = Child(null, "endEffect", false);
        items.ground = ground;
        items.nom = Child(null, "nom", false).AddComponent<SpriteRenderer>();

        var ui = new GameObject("gameUI").AddComponent<gameUI>();
        ui.levelNo = Child(null, "levelNo").AddComponent<Text>();
        ui.inGame = Child(null, "inGame");
        Child(ui.inGame, "Pause");
        Child(ui.inGame, "Restart").AddComponent<Button>().onClick = ui.Restart;
        ui.levelComplete = Child(null, "levelComplete", false);
        var bg = Child(ui.levelComplete, "bg");
        Child(bg, "Lc").AddComponent<Text>();
        Child(bg, "Incredible").AddComponent<Text>();
        var btn = Child(bg, "Btn");
        btn.AddComponent<Button>().onClick = ui.ContinueBtn;
        Child(btn, "Text").AddComponent<Text>();
    }
}
