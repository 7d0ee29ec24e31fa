/*
 * Defines a controller for a battle channel that exposes its view, is initialized with a main
 * location, can be enabled or disabled, and is ticked with frame time.
 */
using Game.Locations;
using UnityEngine;

namespace Delirium.Core.Battle.Channels
{
    public interface IChannelController
    {
        public ChannelViewBase ChannelView { get; }

        void Initialize(MainLocation location);
        void Enable();
        void Disable();

        void Tick(float deltaTime);
    }
}
