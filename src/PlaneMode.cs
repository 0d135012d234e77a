/*
 * Option values selecting where the mirror plane sits for each piece.
 */
namespace SymmetricalBuildingPieces
{
    public enum PlaneMode { Pivot, BoundsCenter }
}
