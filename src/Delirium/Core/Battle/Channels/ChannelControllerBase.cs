/*
 * Base for channel controllers. It holds the typed channel view and exposes it as ChannelViewBase
 * through ChannelView. Subclasses extend its lifecycle hooks, and only Initialize does work by
 * default, by initializing the view.
 */
using Game.Locations;

namespace Delirium.Core.Battle.Channels
{
    public abstract class ChannelControllerBase<T> : IChannelController where T : ChannelViewBase
    {
        protected readonly T _channelView;
        public ChannelViewBase ChannelView => _channelView;

        public ChannelControllerBase(T view)
        {
            _channelView = view;
        }

        public virtual void Initialize(MainLocation location)
        {
            _channelView.Initialize();
        }

        public virtual void Enable()
        {
        }

        public virtual void Disable()
        {
        }

        public virtual void Tick(float deltaTime)
        {
        }
    }
}
