/*
 * Named priority levels for frames; higher values are placed later among the frames canvas
 * children, so they draw above lower ones.
 */
namespace Delirium.Frames
{
    public static class FramePriority
    {
        public const int Default = 1000;
        public const int Death = 1100;
        public const int Loading = 9000;
        public const int CriticalExit = 9999;
    }
}
