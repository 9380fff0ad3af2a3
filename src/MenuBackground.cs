/*
 * Fills a checkerboard tilemap at Start and pulses each tile's alpha every frame in a diagonal
 * wave.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class MenuBackground : MonoBehaviour
{
    [SerializeField]
    private float _minAlpha;
    
    [SerializeField]
    private Vector2Int _size;
    
    [SerializeField]
    private Tilemap _board;

    [SerializeField]
    private TileBase _blackTile;

    [SerializeField]
    private TileBase _whiteTile;

    private TileBase getTile(bool black)
    {
        return black ? _blackTile : _whiteTile;
    }

    private void Start()
    {
        for (int x = 0; x < _size.x; x++)
        {
            for (int y = 0; y < _size.y; y++)
            {
                var pos = new Vector3Int(x,y,0);
                _board.SetTile(pos, getTile((x + y) % 2 == 0));
                // Clearing the flags lets the SetColor calls in Update take effect, because tiles
                // with a locked colour ignore them.
                _board.SetTileFlags(pos, TileFlags.None);
            }
        }
    }

    private void Update()
    {
        for (int x = 0; x < _size.x; x++)
        {
            for (int y = 0; y < _size.y; y++)
            {
                var pos = new Vector3Int(x,y,0);
                // Alpha stays between _minAlpha and 1, and tiles with equal x+y share a phase, so
                // the wave runs diagonally.
                _board.SetColor(pos, new Color(1,1,1, _minAlpha + Mathf.Abs(Mathf.Sin(Time.time + x + y)* (1 - _minAlpha))));
            }
        }
    }
}
