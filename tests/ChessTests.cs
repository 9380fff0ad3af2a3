/*
 * Unit tests of the chess rules on an 8x8 board. Board puts pieces straight into the map, and
 * Moves checks that ChessMoves.GetMoves for one cell gives exactly the expected cells, with none
 * extra and none missing. Other tests check ReturnCellAttackCount and the moves that
 * SideAI.FindNextTurn picks for one side.
 */
using System.Linq;
using ChessCalculations;
using UnityEngine;
using Xunit;
using static ChessCalculations.ChessTypes;

public class ChessTests
{
    static ChessBoard Board(params (int x, int y, ChessTypes type, bool side)[] pieces)
    {
        var board = new ChessBoard(new Vector2Int(8, 8));
        foreach (var (x, y, type, side) in pieces) board.map[x, y] = new ChessCell(new Vector2Int(x, y), type, side);
        return board;
    }

    static void Moves(ChessBoard board, int x, int y, params (int x, int y)[] expected) =>
        Assert.Equivalent(expected.Select(c => new Vector2Int(c.x, c.y)), ChessMoves.GetMoves(new Vector2Int(x, y), board), strict: true);

    [Fact]
    public void PawnStepsStraightOntoEmptySquaresAndDiagonallyOntoEnemies()
    {
        // A true pawn steps toward lower y, and a false one toward higher y.
        Moves(Board((3, 3, Pawn, true)), 3, 3, (3, 2));
        Moves(Board((3, 3, Pawn, false)), 3, 3, (3, 4));
        // The false pawn on (3,3) is blocked by the rook ahead on (3,4) and may not take its own
        // rook on (4,4), so its only move is the capture on (2,4).
        Moves(Board((3, 3, Pawn, false), (3, 4, Rook, true), (2, 4, Rook, true), (4, 4, Rook, false)), 3, 3, (2, 4));
    }

    [Fact]
    public void KnightNearACornerStaysOnTheBoard() => Moves(Board((0, 1, Knight, false)), 0, 1, (2, 0), (2, 2), (1, 3));

    [Fact]
    public void RaysStopBeforeOwnPiecesTakeTheFirstEnemyAndReachTheEdge()
    {
        // The true bishop is stopped by its own pawn on (3,6). It takes the enemy on (1,4) but not
        // the one behind it on (0,3), and runs on to the edges at (0,7) and (7,0).
        Moves(Board((2, 5, Bishop, true), (3, 6, Pawn, true), (1, 4, Pawn, false), (0, 3, Pawn, false)), 2, 5,
            (1, 4), (1, 6), (0, 7), (3, 4), (4, 3), (5, 2), (6, 1), (7, 0));
        // The rook stops on (2,3), before its own pawn, and along the row it takes (5,2) but not
        // the pawn behind it on (6,2).
        Moves(Board((2, 2, Rook, false), (2, 4, Pawn, false), (5, 2, Pawn, true), (6, 2, Pawn, true)), 2, 2,
            (2, 3), (3, 2), (4, 2), (5, 2), (1, 2), (0, 2), (2, 1), (2, 0));
    }

    [Fact]
    public void QueenHasTheBishopsAndTheRooksSquaresAndNoOther()
    {
        Vector2Int[] As(ChessTypes type) => ChessMoves.GetMoves(new Vector2Int(3, 3), Board((3, 3, type, false), (5, 5, Pawn, true), (3, 1, Pawn, false)));
        Assert.Equivalent(As(Bishop).Concat(As(Rook)), As(Queen), strict: true);
    }

    [Fact]
    public void AttackCountCountsThePiecesThatCanLandOnTheCell()
    {
        // The black pawn's step, the knight and the bishop count; the white pawn's diagonal onto
        // an empty cell and the rook behind the black pawn do not.
        var board = Board((1, 2, Pawn, true), (3, 0, Knight, false), (3, 3, Bishop, true), (0, 0, Pawn, false), (1, 3, Rook, false));
        // The pieces counted come from both sides: two true ones and one false knight.
        Assert.Equal(3, board.ReturnCellAttackCount(new Vector2Int(1, 1)));
    }

    [Fact]
    public void TurnTakesTheMostValuableCapture()
    {
        var board = Board((0, 0, Rook, false), (3, 0, Pawn, true), (0, 5, Queen, true), (7, 7, Knight, true));
        // The rook could take the pawn on (3,0) or the queen on (0,5), and the single move
        // returned is the queen.
        Assert.Equal(new Move(new Vector2Int(0, 0), new Vector2Int(0, 5)), Assert.Single(SideAI.FindNextTurn(board, false, 6)));
    }

    [Fact]
    public void TurnMovesEachPieceOnceOntoItsOwnSquareAndLeavesTheBoardAlone()
    {
        // Each rook is walled in by its own pawn and by its neighbours, so only the eight pawns
        // can move.
        var board = Board(Enumerable.Range(0, 8).SelectMany(x => new[] { (x, 0, Rook, false), (x, 1, Pawn, false) }).ToArray());
        var before = (ChessCell[,])board.map.Clone();
        var turn = SideAI.FindNextTurn(board, false, 6);
        Assert.Equal(6, turn.Length);
        for (int i = 0; i < turn.Length; i++)
            for (int j = 0; j < i; j++)
                Assert.True(turn[i].from != turn[j].from && turn[i].from != turn[j].to && turn[i].to != turn[j].to);
        Assert.Equal(before, board.map);
        // True has no pieces here, so its turn is empty.
        Assert.Empty(SideAI.FindNextTurn(board, true, 6));
    }
}
