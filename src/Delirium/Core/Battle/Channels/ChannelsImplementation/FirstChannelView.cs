/*
 * First channel view, relying entirely on the base view's activation toggling.
 */
namespace Delirium.Core.Battle.Channels.ChannelsImplementation
{
    public class FirstChannelView : ChannelViewBase
    {
    }
}
