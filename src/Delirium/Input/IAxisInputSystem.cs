/*
 * Exposes raw horizontal and vertical axis values for movement input.
 */
namespace Delirium.Input
{
    public interface IAxisInputSystem
    {
        float HorizontalAxisRaw { get; }
        float VerticalAxisRaw { get; }
    }
}
