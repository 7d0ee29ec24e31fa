/*
 * Defines the frame service: fetch or create frames by type or by context, ask whether they are
 * open, and release them one by one, by type, or all at once.
 */
using UnityEngine;

namespace Delirium.Frames
{
    public interface IFrameModule
    {
        T Get<T>() where T : Frame;
        T Get<T>(IFrameContext context) where T : Frame;

        bool IsOpened<T>() where T : Frame;
        bool IsOpened(IFrameContext context);

        void ReleaseFrames();
        void ReleaseFrame<T>() where T : Frame;
        void ReleaseFrame(IFrameContext context);
    }
}
