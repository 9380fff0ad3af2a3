/*
 * Owns the tilemap board and the piece objects parented under _pieces. Cell (x,y) is underground
 * once the turn exceeds x+y+_turnsBeforeFloorFall, so the floor collapses in diagonal bands
 * starting from cell (0,0). getBoard snapshots the pieces into a ChessBoard for the AI. MoveSync
 * and MoveAsync apply the AI's moves back by finding the piece on the source cell and removing any
 * piece on the target cell.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityAdditional;
using Cysharp.Threading.Tasks;
using System.Linq;

public class MapManager : MonoBehaviour
{
    [SerializeField]
    private int _turnsBeforeFloorFall;
    
    [SerializeField]
    private Vector2Int _size;
    
    [SerializeField]
    private Tilemap _board;

    [SerializeField]
    private Transform _pieces;

    [SerializeField]
    private TileBase _blackTile;

    [SerializeField]
    private TileBase _whiteTile;

    [SerializeField]
    private GameObject[] _whitePieces;

    [SerializeField]
    private GameObject[] _blackPieces;

    public void OnValidate()
    {
        // With a bad size or a missing tile the rebuild is skipped; valid settings show the turn-0
        // floor.
        if (_size.x < 1 || _size.y < 1 || !_board || !_blackTile || !_whiteTile)
        {
            Debug.LogError("MapManager: Haven`t correct settings");
            return;
        }
        ReBuildMap(0);
    }

    public void Awake()
    {
        ReBuildPieces();
    }

    public Vector3 GetNewPos(Vector3 curPos, Vector2Int shift)
    {
        // Shifts by whole cells, so a position inside a cell snaps to that cell's world origin
        // plus the shift.
        return _board.CellToWorld(_board.WorldToCell(curPos) + (Vector3Int)shift);
    }

    private PieceBase FindPieceAtCell(Vector2Int cell)
    {
        var res = _pieces.getChilds().Select(x => 
        {
            if ((Vector2Int)_board.WorldToCell(x.transform.position) == cell) return x.GetComponent<PieceBase>();
            return null;
        }).ToList();
        
        res.RemoveAll(x => x == null);
        
        // Zero pieces or several pieces on the source cell give null, and the callers then skip
        // the move.
        if (res.Count != 1)
        {
            Debug.LogError("MapManager: A problem with pieces position");
            return null;
        }

        return res[0];
    }

    private Vector3 PrepareMove(Vector2Int to)
    {
        var res = _pieces.getChilds().Select(x =>
        {
            if ((Vector2Int)_board.WorldToCell(x.transform.position) == to) return x.GetComponent<PieceBase>();
            return null;
        }).ToList();
        
        res.RemoveAll(x => x == null);
        
        // Capture: the first piece on the target cell dies before the mover lands there, and Death
        // unparents it at once so later lookups skip it.
        if (res.Count > 0) res[0].Death();
        
        return _board.CellToWorld((Vector3Int)to);
    }

    public void MoveSync(ChessCalculations.Move move)
    {
        var pieceForMove = FindPieceAtCell(move.from);
        if(!pieceForMove) return;
        pieceForMove.transform.position = PrepareMove(move.to);
    }
    
    public async UniTask MoveAsync(ChessCalculations.Move move)
    {
        var pieceForMove = FindPieceAtCell(move.from);
        if(!pieceForMove) return;
        
        await pieceForMove.Move(PrepareMove(move.to));
    }

    public Vector2Int WorldToCell(Vector3 world) => (Vector2Int)_board.WorldToCell(world);
    public Vector3 CellToWorld(Vector2Int cell) => _board.CellToWorld((Vector3Int)cell);

    public bool IsInside(Vector3 pos)
    {
        var cellPos = WorldToCell(pos);
        return cellPos.x > -1 && cellPos.y > -1 && cellPos.x < _size.x && cellPos.y < _size.y;
    }

    public bool IsFinish(Vector3 pos)
    {
        return WorldToCell(pos).x == _size.x - 1;
    }

    public bool IsUnderground(Vector3 pos, int curTurn)
    {
        var cellPos = WorldToCell(pos);
        // Cell (2,1) with a delay of 3 falls once the turn exceeds 6, so turn 7 is the first turn
        // it is underground.
        return curTurn - cellPos.x - cellPos.y - _turnsBeforeFloorFall > 0;
    }

    public bool[,] IsUnderground(int curTurn)
    {
        var res = new bool[_size.x, _size.y];
        // Keeps turns equal to curTurn - delay - x - y: it drops by one per x step, and adding
        // width-1 after a row restores the row's start value less one for the next y.
        var turns = curTurn - _turnsBeforeFloorFall;

        for (int y = 0; y < res.GetLength(1); y++)
        {
            for (int x = 0; x < res.GetLength(0); x++)
            {
                res[x, y] = turns > 0;
                turns--;
            }
            turns += res.GetLength(0) - 1;
        }

        return res;
    }

    private PieceBase[] getPieces()
    {
        return (from child in _pieces.getChilds() select child.GetComponent<PieceBase>()).ToArray();
    }

    public ChessCalculations.ChessBoard getBoard()
    {
        var res = new ChessCalculations.ChessBoard(_size);
        var pieces = getPieces();
        
        foreach (var piece in pieces)
        {
            var pos = (Vector2Int)_board.WorldToCell(piece.transform.position);
            // Pieces outside the board are left out of the snapshot.
            if (res.isInside(pos))
                res.map[pos.x, pos.y] = new ChessCalculations.ChessCell(
                    pos,
                    piece.data.type,
                    piece.data.Side);
        }

        return res;
    }

    public void fallSomePieces(int turn)
    {
        var fallenPieces = _pieces.getChilds().Select(x =>
        {
            // Uses the same per-cell rule as the player check, so pieces and the player fall in
            // the same turn step.
            if (IsUnderground(x.transform.position, turn))
                return x.GetComponent<PieceBase>();
            return null;
        }).ToList();
        
        fallenPieces.RemoveAll(x => x == null);

        foreach (var piece in fallenPieces)
            piece.Death();
    }
    
    public void ReBuildMap(int turn)
    {
        // Fallen cells get no tile; the others alternate colours by the parity of x+y.
        _board.ClearAllTiles();
        var turnMap = IsUnderground(turn);
        
        for (int y = 0; y < _size.y; y++)
        {
            for (int x = 0; x < _size.x; x++)
            {
                _board.SetTile(new Vector3Int(x,y,0), turnMap[x,y] ? null : (x + y) % 2 == 0 ? _whiteTile : _blackTile);
            }
        }
    }

    private void BuildPiecesInLine(ChessCalculations.ChessTypes type, int yOfLine, bool side)
    {
        for (int x = 0; x < _size.x; x++)
        {
            var pos = _board.CellToWorld(new Vector3Int(x, yOfLine, 0));
            // None fills the back row with random types, since Random.Range(1,5) gives prefab
            // indices 1 to 4; a named type maps to its enum value minus one.
            var index = type == ChessCalculations.ChessTypes.None ? Random.Range(1,5) : (byte)type - 1;
            var obj = (side ? _blackPieces : _whitePieces)[index];
            Instantiate(obj, pos, Quaternion.identity, _pieces);
        }
    }
    
    private void ReBuildPieces()
    {
        // Children are copied to an array first so the loop doesn't read the hierarchy while
        // objects are being destroyed.
        foreach (var piece in _pieces.getChilds().Select(x => x.gameObject).ToArray())
            Destroy(piece);

        // White's pawns go on row 1 and its back row on row 0; black mirrors this on the top two
        // rows.
        BuildPiecesInLine(ChessCalculations.ChessTypes.Pawn, 1, false);
        BuildPiecesInLine(ChessCalculations.ChessTypes.None, 0, false);

        BuildPiecesInLine(ChessCalculations.ChessTypes.Pawn, _size.y - 2, true);
        BuildPiecesInLine(ChessCalculations.ChessTypes.None, _size.y - 1, true);
    }
}
