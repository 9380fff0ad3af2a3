/*
 * Computes the squares that the piece at a board position can move to. GetMoves reads the piece
 * type from board.map and dispatches to a per-type generator, which reads the mover's side from
 * the same cell and returns a new array built from a list. The sliding pieces walk the direction
 * tables with ray lengths taken from board.size, and the queen reuses the bishop and rook
 * generators.
 */
using UnityEngine;
using System.Collections.Generic;
namespace ChessCalculations
{

    public static class ChessMoves
    {
        /// <summary>
        /// Diagonal unit steps; Bishop pairs each entry by index with its ray-length table, so
        /// reordering this array also requires reordering that table.
        /// </summary>
        static public readonly Vector2Int[] deltaBishop = new Vector2Int[]{
            new Vector2Int(-1,-1),
            new Vector2Int(1 ,1),
            new Vector2Int(-1 ,1),
            new Vector2Int(1 ,-1)
        };
        /// <summary>
        /// The eight L-shaped offsets; Knight bounds-checks each one separately, so their order
        /// affects only the order of the result.
        /// </summary>
        static public readonly Vector2Int[] deltaKnight = new Vector2Int[]{
            new Vector2Int(-2,-1),
            new Vector2Int(-2 ,1),
            new Vector2Int(-1 ,2),
            new Vector2Int(1 ,2),
            new Vector2Int(2 ,1),
            new Vector2Int(2 ,-1),
            new Vector2Int(1 ,-2),
            new Vector2Int(-1 ,-2)
        };
        /// <summary>
        /// Right, up, left and down unit steps; Rook lists its ray lengths in this same order.
        /// </summary>
        static public readonly Vector2Int[] deltaRook = new Vector2Int[]{
            new Vector2Int(1,0),
            new Vector2Int(0 ,1),
            new Vector2Int(-1 ,0),
            new Vector2Int(0 ,-1)
        };
        
        /// <summary>
        /// Returns null for an empty square or an unhandled type, but a possibly empty array for a
        /// piece with no moves, so callers must check both; pos must be inside the board because
        /// the map is indexed before any bounds check.
        /// </summary>
        static public Vector2Int[] GetMoves(Vector2Int pos, ChessBoard board) 
        {
            switch (board.map[pos.x,pos.y].type) {
                case ChessTypes.None:
                    return null;
                case ChessTypes.Pawn:
                    return Pawn(pos, board);
                case ChessTypes.Knight:
                    return Knight(pos, board);
                case ChessTypes.Bishop:
                    return Bishop(pos, board);
                case ChessTypes.Rook:
                    return Rook(pos, board);
                case ChessTypes.Queen:
                    return Queen(pos, board);
                default:
                    return null;
            }
        }

        static Vector2Int[] Pawn(Vector2Int pos, ChessBoard board) 
        {
            List<Vector2Int> moves = new List<Vector2Int>();

            bool side = board.map[pos.x,pos.y].side;
            // A true side advances toward lower y and a false side toward higher y; e.g. a false
            // pawn at (3,1) checks (3,2) forward and (2,2), (4,2) for captures.
            Vector2Int cell = pos + (side ? new Vector2Int(0, -1) : new Vector2Int(0, 1));

            Vector2Int leftTop  = cell + new Vector2Int(-1,0);
            Vector2Int rightTop = cell + new Vector2Int(1,0);
            if (board.isInside(leftTop) && board.isEnemy(leftTop,side)) moves.Add(leftTop);
            if (board.isInside(rightTop) && board.isEnemy(rightTop,side)) moves.Add(rightTop);
            // The forward square needs to be empty, while the diagonal squares need an enemy; only
            // a one-square advance is produced.
            if (board.isInside(cell) && board.isEmpty(cell)) moves.Add(cell);
            return moves.ToArray();
        }

        static Vector2Int[] Knight(Vector2Int pos, ChessBoard board) 
        {
            List<Vector2Int> moves = new List<Vector2Int>();

            bool side = board.map[pos.x,pos.y].side;
            
            foreach (var delta in deltaKnight)
            {
                Vector2Int cell = delta + pos;
                // Off-board offsets are skipped before isEmpty or isEnemy is queried.
                if (!board.isInside(cell)) continue;
                if (board.isEmpty(cell) || board.isEnemy(cell, side))
                    moves.Add(cell);

            }
            return moves.ToArray();
        }

        static Vector2Int[] Bishop(Vector2Int pos, ChessBoard board) 
        {
            int width   = board.size.x;
            int height  = board.size.y;
            
            bool side = board.map[pos.x,pos.y].side;
            
            List<Vector2Int> moves = new List<Vector2Int>();
            // rw and rh are the free squares to the right and top edges. For example, at (2,5) on
            // 8x8: rw=5, rh=2, so the diagonal limits are 2, 2, 2 and 5.
            int rw = width - pos.x - 1;
            int rh = height - pos.y - 1;
            int[] vals = new int[]{
                Mathf.Min(pos.x,pos.y),
                Mathf.Min(rw,rh),
                Mathf.Min(pos.x,rh),
                Mathf.Min(rw,pos.y)
            };
            // The step counts in vals keep every visited cell inside the board, so the walk needs
            // no isInside check.
            for (int t = 0; t < 4; t++) 
            {
                int steps = vals[t];
                Vector2Int cell = pos + deltaBishop[t];
                for (int i = 1; i <= steps; i++ ) 
                {
                    // A ray stops at its first occupied square, which is included if it passes
                    // isEnemy and excluded otherwise.
                    bool capture = board.isEnemy(cell, side);
                    if (!capture && !board.isEmpty(cell)) break;
                    moves.Add(cell);
                    if (capture) break;
                    cell += deltaBishop[t];
                }
            }
            return moves.ToArray();
        }

        static Vector2Int[] Rook(Vector2Int pos, ChessBoard board) 
        {
            int width   = board.size.x;
            int height  = board.size.y;
            
            bool side = board.map[pos.x,pos.y].side;
            
            List<Vector2Int> moves = new List<Vector2Int>();
            // Distances to the right, top, left and bottom edges; e.g. at (0,0) on 8x8 they are 7,
            // 7, 0, 0, so only the right and up rays are walked.
            int[] vals = new int[]{
                width - pos.x - 1,
                height - pos.y - 1,
                pos.x,
                pos.y
            };
            for (int t = 0; t < 4; t++)
            {
                int steps = vals[t];
                Vector2Int cell = pos + deltaRook[t];
                for (int i = 1; i <= steps; i++ ) 
                {
                    bool capture = board.isEnemy(cell,side);
                    if (!capture && !board.isEmpty(cell)) break;
                    moves.Add(cell);
                    if (capture) break;
                    cell += deltaRook[t];
                }
            }
            return moves.ToArray();
        }

        static Vector2Int[] Queen(Vector2Int pos, ChessBoard board) 
        {
            List<Vector2Int> moves = new List<Vector2Int>();
            // The two generators cover disjoint directions, so the combined list has no
            // duplicates; diagonal squares come first.
            moves.AddRange(Bishop(pos, board));
            moves.AddRange(Rook(pos, board));
            return moves.ToArray();
        }
    }
}
