/*
 * Holds plain data for one placed track piece and its four exit flags, with a helper that rotates
 * those flags in quarter steps.
 */
using UnityEngine;

public class TrackPiece
{
    public GameObject TrackPieceGO { get; set; }

    public int LocationX { get; set; }
    public int LocationY { get; set; }
    public int OrderNumber { get; set; }
    public int PieceType { get; set; }
    public int PieceStyle { get; set; }
    public int Rotation { get; set; }

    public TrackPieceExits Exits { get; set; }
    /// <summary>
    /// Cell coordinates, order, type, style and rotation are stored as given; nothing here checks
    /// them.
    /// </summary>
    public int[] PieceSize { get; set; }
}

public class TrackPieceExits
{
    public int TrackType { get; set; }
    public int TrackRotation { get; set; }
    /// <summary>
    /// Expected to have four entries, one per side, which RotatePieceTo moves around.
    /// </summary>
    public bool[] Exits { get; set; }

    /// <summary>
    /// Does not set rotation variable, internal use only
    /// </summary>
    public void RotatePieceTo(int rotation)
    {
        // Each step moves every flag down one index and wraps index 0 to index 3.
        // {true,false,false,true} rotated once becomes {false,false,true,true}; 4 steps restore
        // it; 0 or negative does nothing.
        for (int j = 0; j < rotation; j++)
        {
            bool[] tempExits = new bool[4];
            for (int i = 0; i < Exits.Length; i++)
            {
                if (i == 0)
                {
                    tempExits[3] = Exits[0];
                }
                else
                {
                    tempExits[i - 1] = Exits[i];
                }
            }
            Exits = tempExits;
        }
    }
}
