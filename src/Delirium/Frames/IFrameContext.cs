namespace Delirium.Frames
{
    /// <summary>
    /// Key under which FrameModule keeps a frame instance: one live frame per context.
    /// </summary>
    public interface IFrameContext
    {
    }
}
