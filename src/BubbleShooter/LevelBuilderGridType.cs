/*
 * Byte codes for builder grid cells: Empty is 0, the special types run 240 to 243.
 */
namespace BubbleShooter
{
    public enum LevelBuilderGridType : byte
    {
        Empty = 0,
        DoubleBall = 240,
        TNTBall,
        PortalRed,
        PortalPink
    }
}
