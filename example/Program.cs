// The host: the Unity player's part, on the stand-in in stubs/. It builds the scenes as they load,
// steps the frame loop, turns keys from standard input into input and prints the screen.
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static class Host
{
    public static void Main()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        SceneManager.sceneLoaded += Scenes.Build;
        var keys = new ConcurrentQueue<char>();
        new Thread(() =>
        {
            for (int key; (key = System.Console.Read()) > -1;) keys.Enqueue((char)key);
        }) { IsBackground = true }.Start();

        System.Console.WriteLine("Type keys, then Enter: w a s d step; 1 to 9 press that button.");
        SceneManager.LoadScene("Menu");
        string shown = null;
        for (float nextView = 1; !quit; Thread.Sleep(16))
        {
            Frame(1 / 60f);
            while (keys.TryDequeue(out var key)) Press(key);
            // The screen, once a game second when it has changed.
            if (Time.time < nextView) continue;
            nextView = Time.time + 1;
            var view = View();
            if (view != shown) System.Console.Write(shown = view);
        }
    }

    /// <summary>w a s d hold an axis for the next frame; 1 to 9 click that button.</summary>
    public static void Press(char key)
    {
        if ("wasd".Contains(key))
            Input.axes[key is 'w' or 's' ? "Vertical" : "Horizontal"] = key is 'w' or 'd' ? 1 : -1;
        var buttons = Buttons();
        if (key >= '1' && key - '1' < buttons.Length && buttons[key - '1'].interactable)
            buttons[key - '1'].onClick.Invoke();
    }

    public static void Frame(float deltaTime)
    {
        PlayerLoop.Step(deltaTime);
        Input.axes.Clear();
    }

    public static Button[] Buttons() =>
        Object.FindObjectsByType(typeof(Button), FindObjectsSortMode.None).Cast<Button>().ToArray();

    /// <summary>The Tilemap, top row first, with the sprites on it, then the buttons.</summary>
    public static string View()
    {
        var map = (Tilemap)Object.FindFirstObjectByType(typeof(Tilemap));
        var size = Scenes.ViewSize;
        var rows = Enumerable.Range(0, size.y).Select(y =>
            Enumerable.Range(0, size.x).Select(x => map.GetTile(new Vector3Int(x, y, 0))?.name[0] ?? ' ').ToArray()).ToArray();
        foreach (SpriteRenderer renderer in Object.FindObjectsByType(typeof(SpriteRenderer), FindObjectsSortMode.None))
        {
            var cell = map.WorldToCell(renderer.transform.position);
            if (renderer.sprite && cell.x > -1 && cell.y > -1 && cell.x < size.x && cell.y < size.y)
                rows[cell.y][cell.x] = renderer.sprite.name[0];
        }
        return "\n" + string.Concat(rows.Reverse().Select(row => new string(row) + "\n"))
            + string.Concat(Buttons().Select((button, i) => $"[{i + 1}] {button.gameObject.name}  ")) + "\n";
    }
}
