/*
 * Base class for a TV channel. The constructor creates a 780×460 root rect under the parent, named
 * after the concrete type, and subclasses build their content under it. CanPlay allows input only
 * while the channel is active, the session is interactive and this index is not yet complete.
 * Complete reports the index to the session only while that condition holds, so it reports once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Delirium.TV
{
    public abstract class TvChannel
    {
        protected readonly Delirium.Models.TV.TvSession Session;
        protected readonly TvAssets Assets;
        protected readonly TvAudio Audio;
        public readonly RectTransform Root;
        public readonly int Index;
        public bool Active { get; private set; }
        protected Font Font => Assets.Font;

        protected TvChannel(Delirium.Models.TV.TvSession session, TvAssets assets, TvAudio audio, Transform parent, int index)
        {
            Session = session; Assets = assets; Audio = audio; Index = index;
            Root = TvUi.Rect(parent, GetType().Name, 0, 0, 780, 460);
        }

        public virtual void SetActive(bool active) { Active = active; Root.gameObject.SetActive(active); }
        protected bool CanPlay => Active && Session.IsInteractive && !Session.IsComplete(Index);
        protected void Complete() { if (CanPlay) Session.Complete(Index); }
        public virtual void Tick(float dt) { }
        public virtual void Dispose() { }
    }
}
