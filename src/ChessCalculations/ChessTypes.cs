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
    
    
    
}
