// Stand-in for the parts of Unity beside its core that the game calls (events, UI, lights,
// tilemaps and scene loading), which no registry here serves. UI texts are printed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action _calls;
        public void AddListener(Action call) => _calls += call;
        public void Invoke() => _calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public bool interactable = true;
        public UnityEvent onClick = new();
    }

    public class Image : Component { public Sprite sprite; public Color color; }

    public class Text : Component
    {
        private string _text;

        public string text
        {
            get => _text;
            set => Console.WriteLine(_text = value);
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Component { public float intensity = 1; }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object { }

    [Flags]
    public enum TileFlags { None = 0, LockColor = 1 }

    /// <summary>Cells of 1x1 from the origin; a new tile's colour is locked until its flags are cleared.</summary>
    public class Tilemap : Component
    {
        private readonly Dictionary<Vector3Int, (TileBase tile, TileFlags flags, Color color)> _cells = new();

        public Vector3 CellToWorld(Vector3Int cell) => new(cell.x, cell.y, cell.z);
        public Vector3Int WorldToCell(Vector3 world) => new(Mathf.FloorToInt(world.x), Mathf.FloorToInt(world.y), 0);
        public TileBase GetTile(Vector3Int position) => _cells.GetValueOrDefault(position).tile;
        public Color GetColor(Vector3Int position) => _cells.GetValueOrDefault(position).color;
        public void ClearAllTiles() => _cells.Clear();

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile) _cells[position] = (tile, TileFlags.LockColor, new Color(1, 1, 1, 1));
            else _cells.Remove(position);
        }

        public void SetTileFlags(Vector3Int position, TileFlags flags)
        {
            if (_cells.TryGetValue(position, out var cell)) _cells[position] = cell with { flags = flags };
        }

        public void SetColor(Vector3Int position, Color color)
        {
            if (_cells.TryGetValue(position, out var cell) && !cell.flags.HasFlag(TileFlags.LockColor))
                _cells[position] = cell with { color = color };
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are not files here: the host builds the one that sceneLoaded names.</summary>
    public static class SceneManager
    {
        internal static string pending;
        public static event Action<string> sceneLoaded;

        public static void LoadScene(string sceneName) => pending = sceneName;

        internal static void EndOfFrame()
        {
            if (pending == null) return;
            var scene = pending;
            pending = null;
            foreach (var obj in PlayerLoop.objects.Where(o => !o.keep && !o.transform.parent).ToList())
                obj.DestroyNow();
            sceneLoaded?.Invoke(scene);
            // As in Unity, the new scene's objects are awake as soon as it has loaded.
            PlayerLoop.Wake();
        }
    }
}
