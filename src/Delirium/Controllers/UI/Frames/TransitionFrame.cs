/*
 * Declares a frame that adds nothing to Frame except ranking itself at the loading priority.
 */
using Delirium.Core;
using Delirium.Frames;
using UnityEngine;
using UnityEngine.UI;

namespace Delirium.Controllers.UI.Frames
{
    /// <summary>
    /// Priority 9000, above GameOverFrame's 1100.
    /// </summary>
    public class TransitionFrame : Frame
    {
        protected override int Priority => FramePriority.Loading;
    }
}
