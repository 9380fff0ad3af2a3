// Builds the two scenes in code, as Unity would load them from scene files, which the project
// lacks. Art and sound are blank placeholders with a name, whose first letter the view prints.
using System.Linq;
using System.Reflection;
using ChessCalculations;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Ten columns by eight rows; every scene but Menu uses it as the view size and gives it to
    /// MapManager as the board size.
    /// </summary>
    public static readonly Vector2Int BoardSize = new(10, 8);

    /// <summary>
    /// Build sets it before it creates anything, and Host.View reads it to size the printed grid
    /// for the scene built last.
    /// </summary>
    public static Vector2Int ViewSize { get; private set; }

    /// <summary>
    /// Each voice names a clip in Sounds below, so CutsceneSystem can play it through
    /// SoundsManager.
    /// </summary>
    public static readonly CutsceneFrameData[] Enter =
        { Frame("White and black are at war, and you stand between them.", "Narrator0"), Frame("Cross the board before its floor falls away.", "Narrator1") };

    public static readonly CutsceneFrameData[] End =
        { Frame("You step off the far side of the board.", "Narrator2"), Frame("The war goes on without you.", "Narrator3") };

    /// <summary>
    /// One blank clip is made per name; a key missing here makes SoundsManager log an error instead
    /// of playing.
    /// </summary>
    private static readonly string[] Sounds = ("EnemyMove0 EnemyMove1 EnemyMove2 EnemyDeath HeroDeath FallingDeath HeroLeaves HeroComeOn "
        + "HeroMoves0 HeroMoves1 HeroMoves2 HeroMoves3 HeroMoves4 HeroMoves5 Narrator0 Narrator1 Narrator2 Narrator3").Split(' ');

    /// <summary>
    /// Runs from SceneManager.sceneLoaded after the old root objects are gone and before Wake, so
    /// each Awake sees the fields that Add sets; any name other than Menu builds the level.
    /// </summary>
    public static void Build(string scene)
    {
        ViewSize = scene == "Menu" ? new Vector2Int(16, 6) : BoardSize;
        var board = new GameObject("Board").AddComponent<Tilemap>();
        // View prints the first letter of a tile's name, so white squares show as '.' and black
        // squares as ':'.
        TileBase white = new() { name = ". white" }, black = new() { name = ": black" };
        if (scene == "Menu")
        {
            Add<MenuBackground>(board.gameObject, "_minAlpha", .3f, "_size", ViewSize, "_board", board, "_blackTile", black, "_whiteTile", white);
            var menu = new GameObject("Menu").AddComponent<MenuManager>();
            // Play is created before Exit, and the view numbers buttons in creation order, so key
            // 1 plays and key 2 exits.
            Button("Play", menu.GoToLevel);
            Button("Exit", menu.Escape);
            // The Menu scene's only cutscene is named Enter; the level's is named End.
            Managers("Enter", Enter);
            return;
        }

        // Prefabs are assets, not scene objects: an inactive holder keeps them out of play.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Add<MapManager>(new GameObject("Map"), "_turnsBeforeFloorFall", 5, "_size", BoardSize, "_board", board,
            "_pieces", new GameObject("Pieces").transform, "_blackTile", black, "_whiteTile", white,
            "_whitePieces", Pieces(prefabs, false), "_blackPieces", Pieces(prefabs, true));
        Add<LevelManager>(new GameObject("Level"), "_startTurns", 2);

        var hero = new GameObject("Hero") { tag = "Player" };
        // Inside its cell, as placed by hand; PlayerBehaviour.Start puts it on the cell.
        hero.transform.position = new Vector3(.5f, 4.5f, 0);
        var panic = Child<SpriteRenderer>(hero, "Panic");
        panic.sprite = new Sprite { name = "! panic" };
        // Inactive, so View, which finds only active renderers, prints the hero's '@' until the
        // panic child is switched on.
        panic.gameObject.SetActive(false);
        hero.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "@ hero" };
        hero.AddComponent<Animator>();
        // Two half-cell boxes overlap only when their centres are less than half a cell apart on
        // both axes: |dx| * 2 < 0.5 + 0.5.
        hero.AddComponent<Collider2D>().size = new Vector2(.5f, .5f);
        Add<PlayerBehaviour>(hero, "_panicThreshold", 1.5f, "_panicKoef", 1f);

        var camera = new GameObject("Camera");
        camera.transform.position = new Vector3(5, 4, -10);
        Add<CameraController>(camera, "sensivity", .3f);
        var light = new GameObject("Light");
        light.AddComponent<Light2D>();
        Add<DynamicLight>(light, "_intensityMin", .6f, "_intensityMax", 1f, "_speed", .5f);
        Button("Menu", LevelManager.ToMenu);
        Managers("End", End);
    }

    /// <summary>One prefab a kind, in the order of ChessTypes from Pawn to Queen.</summary>
    private static GameObject[] Pieces(GameObject prefabs, bool black) => Enumerable.Range(0, 5).Select(i =>
    {
        // Value 0 is the empty kind, so the five prefabs take 1 to 5; i = 4 gives the fifth,
        // Queen.
        var type = (ChessTypes)(i + 1);
        var piece = new GameObject($"{type}");
        // Under the inactive holder its activeInHierarchy is false, so the loop neither wakes nor
        // updates it, and View does not print it.
        piece.transform.parent = prefabs.transform;
        piece.AddComponent<Collider2D>().size = new Vector2(.5f, .5f);
        // Upper case for white and lower case for black; View prints this first letter, so a white
        // pawn shows as 'P'.
        var icon = new Sprite { name = $"{(black ? "pnbrq" : "PNBRQ")[i]} {(black ? "black" : "white")} {type}" };
        Add<PieceBase>(piece, "_SR", Child<SpriteRenderer>(piece, "Sprite"),
            "_data", new PieceData { Icon = icon, Size = new Vector2(1, 1.5f), type = type, Side = black });
        return piece;
    }).ToArray();

    /// <summary>What both scenes hold: the sounds, a cutscene with its panel, and the fade.</summary>
    private static void Managers(string cutscene, CutsceneFrameData[] frames)
    {
        var sounds = new GameObject("Sounds");
        sounds.AddComponent<AudioSource>();
        // Death sounds outlast the three-second fade of the reload that follows them.
        Add<SoundsManager>(sounds, "_sounds", Sounds.Select(key => new AudioPair
            { key = key, audio = new AudioClip { name = key, length = key.EndsWith("Death") ? 4 : 1 }, volume = 1 }).ToArray());

        var system = new GameObject("Cutscenes");
        var panel = Child<Image>(system, "Panel");
        // A list of one: Play finds this cutscene only by the name given here.
        Add<CutsceneSystem>(system, "_cutscenes", new[] { new CutsceneData { name = cutscene, frames = frames } }, "_panel", panel.gameObject,
            "_panelImage", panel, "_characterImage", Child<Image>(panel.gameObject, "Character"), "_text", Child<Text>(panel.gameObject, "Text"));
        panel.gameObject.SetActive(false);
        var transition = new GameObject("Transition");
        Add<SceneTransitionManager>(transition, "_fade", Child<Image>(transition, "Fade"));
    }

    private static CutsceneFrameData Frame(string text, string voice) =>
        new() { panelSprite = new Sprite { name = "panel" }, characterField = new Sprite { name = "hero" }, text = text, voice = voice };

    private static void Button(string name, System.Action click) => new GameObject(name).AddComponent<Button>().onClick.AddListener(click);

    private static T Child<T>(GameObject parent, string name) where T : Component, new()
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    /// <summary>Adds a component and sets its serialized fields by name, as Unity's scene loader does.</summary>
    private static T Add<T>(GameObject obj, params object[] fields) where T : Component, new()
    {
        // Its Awake has not run yet: the frame loop sends Awake later, so the values set below are
        // already in place by then.
        var component = obj.AddComponent<T>();
        // Arguments alternate name and value; only non-public instance fields are found, and a
        // name that matches none gives null, on which SetValue throws.
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        return component;
    }
}
