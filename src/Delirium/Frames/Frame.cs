/*
 * Base class for UI frames. Initialize stores the manager and context, builds the appearance
 * strategy and then calls the Initialized hook. Show and Hide run the subclass hook before the
 * strategy and then update Active. Dispose disposes the strategy when it is disposable, runs
 * DisposeCore and clears the references. The priority feeds sibling ordering through IPriority,
 * and the generic subclass exposes the context cast to its own type.
 */
using System;
using UnityEngine;

namespace Delirium.Frames
{
    using Core;

    public abstract class Frame : MonoBehaviour, IPriority
    {
        protected GameManager Manager { get; private set; }
        protected IFrameContext FrameContext { get; private set; }
        protected virtual int Priority => FramePriority.Default;
        public bool Active { get; private set; }

        int IPriority.Priority => Priority;

        private IFrameAppearanceStrategy _appearanceStrategy;

        public void Initialize(GameManager manager, IFrameContext context)
        {
            Manager = manager;
            FrameContext = context;

            // The strategy exists only after this call, so Show or Hide before Initialize fails on
            // a null strategy.
            _appearanceStrategy = CreateAppearanceStrategy();

            Initialized();
        }

        public void Dispose()
        {
            if (_appearanceStrategy is IDisposable disposable)
            {
                disposable.Dispose();
            }

            DisposeCore();
            FrameContext = null;
            Manager = null;
        }

        public void Show()
        {
            OnShow();
            _appearanceStrategy.Show();
            // Active changes as soon as the strategy starts, even while an animated show or hide
            // is still playing.
            Active = true;
        }

        public void Hide()
        {
            OnHide();
            _appearanceStrategy.Hide();
            Active = false;
        }

        /// <summary> Init any frame references here. Be aware about original frame context and related references. </summary>
        protected virtual void Initialized() { }

        /// <summary> Dispose any allocations here. </summary>
        protected virtual void DisposeCore() { }

        protected virtual void OnShow() { }
        protected virtual void OnHide() { }
        

        /// <summary>
        /// The default shows and hides instantly by toggling this frame's game object; subclasses
        /// override this to use an animated strategy.
        /// </summary>
        protected virtual IFrameAppearanceStrategy CreateAppearanceStrategy() => new DefaultAppearance(gameObject);
    }

    public abstract class Frame<T> : Frame where T : IFrameContext
    {
        /// <summary>
        /// A context of a different type makes this cast throw.
        /// </summary>
        protected T Context => (T)FrameContext;
        
    }
}
