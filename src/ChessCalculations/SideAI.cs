using UnityEngine;
using System.Collections.Generic;
namespace ChessCalculations
{
    public static class SideAI
    {
        /// <summary>
        /// What a capture is worth, indexed by ChessTypes; an empty square is worth nothing.
        /// </summary>
        static readonly int[] values = new int[]{ 0, 1, 3, 3, 5, 9 };

        /// <summary>
        /// Up to count moves of one side, each piece moving at most once. Each move is applied to
        /// a copy of the board before the next is chosen, so the list plays out in order; the
        /// caller's board is left as it was.
        /// </summary>
        static public Move[] FindNextTurn(ChessBoard board, bool side, int count)
        {
            var copy = new ChessBoard(board.size);
            System.Array.Copy(board.map, copy.map, board.map.Length);
            var moved = new HashSet<Vector2Int>();
            var turn = new List<Move>();

            while (turn.Count < count)
            {
                // The most valuable capture wins; ties, and quiet moves, are picked at random.
                var best = new List<Move>();
                int bestValue = -1;
                for (int y = 0; y < copy.size.y; y++)
                {
                    for (int x = 0; x < copy.size.x; x++)
                    {
                        var from = new Vector2Int(x, y);
                        if (copy.isEmpty(from) || copy.map[x, y].side != side || moved.Contains(from)) continue;
                        foreach (var to in ChessMoves.GetMoves(from, copy))
                        {
                            int value = values[(int)copy.map[to.x, to.y].type];
                            if (value > bestValue)
                            {
                                bestValue = value;
                                best.Clear();
                            }
                            if (value == bestValue) best.Add(new Move(from, to));
                        }
                    }
                }
                if (best.Count == 0) break;

                var move = best[Random.Range(0, best.Count)];
                copy.map[move.to.x, move.to.y] = new ChessCell(move.to, copy.map[move.from.x, move.from.y].type, side);
                copy.map[move.from.x, move.from.y] = default;
                moved.Add(move.to);
                turn.Add(move);
            }
            return turn.ToArray();
        }
    }
}
