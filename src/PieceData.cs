using UnityEngine;

[System.Serializable]
public struct PieceData
{
    /// <summary>
    /// Icon is the piece's sprite and Size its scale. Side true is the side that stands at the top
    /// of the board and advances toward lower y.
    /// </summary>
    public Sprite Icon;
    public Vector2 Size;
    public ChessCalculations.ChessTypes type;
    public bool Side;
}
