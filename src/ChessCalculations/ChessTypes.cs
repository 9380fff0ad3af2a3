namespace ChessCalculations
{
    using UnityEngine;
    public enum ChessTypes : byte 
    {
        /// <summary>
        /// As the zero value, None is also what a default-initialised square holds.
        /// </summary>
        None,
        Pawn,
        Knight,
        Bishop,
        Rook,
        Queen
    }

    /// <summary>
    /// One square of a ChessBoard. The default value is an empty square, since its type is None.
    /// </summary>
    public struct ChessCell
    {
        public Vector2Int pos;
        public ChessTypes type;
        public bool side;

        public ChessCell(Vector2Int pos, ChessTypes type, bool side)
        {
            this.pos = pos;
            this.type = type;
            this.side = side;
        }
    }

    public struct Move
    {
        public Vector2Int from;
        public Vector2Int to;

        public Move(Vector2Int from, Vector2Int to)
        {
            this.from = from;
            this.to = to;
        }
    }
    
    
    
}
