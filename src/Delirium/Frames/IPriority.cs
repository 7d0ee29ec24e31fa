/*
 * Exposes an integer priority that FrameModule compares to order frames among their siblings.
 */
namespace Delirium.Frames
{
    public interface IPriority
    {
        int Priority { get; }
    }
}
