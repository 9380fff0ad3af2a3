using UnityEngine;
namespace ChessCalculations
{
    /// <summary>
    /// The squares of a rectangular board, indexed map[x, y] from (0,0) to size minus one.
    /// </summary>
    public class ChessBoard
    {
        public readonly Vector2Int size;
        public readonly ChessCell[,] map;

        public ChessBoard(Vector2Int size)
        {
            this.size = size;
            map = new ChessCell[size.x, size.y];
        }

        public bool isInside(Vector2Int cell)
        {
            return cell.x > -1 && cell.y > -1 && cell.x < size.x && cell.y < size.y;
        }

        public bool isEmpty(Vector2Int cell)
        {
            return map[cell.x, cell.y].type == ChessTypes.None;
        }

        public bool isEnemy(Vector2Int cell, bool side)
        {
            return !isEmpty(cell) && map[cell.x, cell.y].side != side;
        }

        /// <summary>
        /// How many pieces, of either side, could land on the cell with their next move. On an
        /// empty cell a pawn counts through its straight step, not through its diagonals.
        /// </summary>
        public int ReturnCellAttackCount(Vector2Int cell)
        {
            int count = 0;
            for (int y = 0; y < size.y; y++)
            {
                for (int x = 0; x < size.x; x++)
                {
                    var moves = ChessMoves.GetMoves(new Vector2Int(x, y), this);
                    if (moves != null && System.Array.IndexOf(moves, cell) > -1) count++;
                }
            }
            return count;
        }
    }
}
