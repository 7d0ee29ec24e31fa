/*
 * Describes a location bound to a game state type: it is initialized with the game manager and
 * state, enabled, disabled, ticked per frame and fixed step, and disposed.
 */
using Delirium.Core;
using UnityEngine;

namespace Game.Locations
{
    /// <summary>
    /// The contravariant parameter lets a location written for a base state type be used where one
    /// for a derived state is expected.
    /// </summary>
    public interface ILocation<in T> where T : GameStateBase
    {
        void Initialize(GameManager gameManager, T state);
        void Dispose();

        void Enable();
        void Disable();
        
        void Tick(float dt);
        void FixedTick(float fDt);
    }
}
