/*
 * Lets a frame delegate how it becomes visible or hidden, either instantly or through an
 * animation.
 */
namespace Delirium.Frames
{
    public interface IFrameAppearanceStrategy
    {
        void Show();
        void Hide();
    }
}
