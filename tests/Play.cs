using System.IO;
using System.Reflection;
using ChessCalculations;
using UnityAdditional;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The host's scenes and frames, at a fixed frame time and with no waiting.</summary>
static class Play
{
    public const float Dt = 1 / 60f;
    private static StringWriter _out;

    static Play() => SceneManager.sceneLoaded += Scenes.Build;

    /// <summary>Builds the scene, sets the level's start turns and floor grace, and runs a frame.</summary>
    public static void Load(string scene, int? startTurns = null, int? floorGrace = null)
    {
        PlayerLoop.Reset();
        System.Console.SetOut(_out = new StringWriter());
        Scenes.Build(scene);
        if (startTurns != null) Set(Find<LevelManager>(), "_startTurns", startTurns.Value);
        if (floorGrace != null) Set(Find<MapManager>(), "_turnsBeforeFloorFall", floorGrace.Value);
        Host.Frame(Dt);
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += Dt) Host.Frame(Dt);
    }

    public static void Key(char key, float seconds)
    {
        Host.Press(key);
        Run(seconds);
    }

    public static bool Said(string line) => _out.ToString().Contains(line);
    public static T Find<T>() where T : Object => (T)Object.FindFirstObjectByType(typeof(T));
    static FieldInfo Field(object obj, string name) => obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
    public static object Get(object obj, string field) => Field(obj, field).GetValue(obj);
    public static void Set(object obj, string field, object value) => Field(obj, field).SetValue(obj, value);
    public static Transform[] Pieces() => ((Transform)Get(Find<MapManager>(), "_pieces")).getChilds();
    public static Vector2Int HeroCell() => Find<MapManager>().WorldToCell(Find<PlayerBehaviour>().transform.position);

    /// <summary>Replaces the pieces on the board by these, made from the level's prefabs.</summary>
    public static void Lay(params (bool black, ChessTypes type, int x, int y)[] pieces)
    {
        var map = Find<MapManager>();
        foreach (var piece in Pieces()) Object.Destroy(piece.gameObject);
        foreach (var (black, type, x, y) in pieces)
            Object.Instantiate(((GameObject[])Get(map, black ? "_blackPieces" : "_whitePieces"))[(int)type - 1],
                new Vector3(x, y, 0), Quaternion.identity, (Transform)Get(map, "_pieces"));
        Host.Frame(Dt);
    }
}
