/*
 * Creates the battle scene from the prefab that the context's location settings give for "Battle",
 * lets its ServiceBattleLocations component start on the main location, forwards frame and physics
 * ticks to it, and on exit disposes that component before destroying the instance.
 */
using Cysharp.Threading.Tasks;
using Game.Locations;
using UnityEngine;

namespace Delirium.Core
{
    /// <summary>
    /// Instantiates the Battle location prefab on enter, starts on its main location and destroys
    /// it on exit.
    /// </summary>
    public class BattleState : GameStateBase
    {
        private const string LocationId = "Battle";

        private GameObject _instance;
        private ServiceBattleLocations _locations;

        protected override UniTask OnEnterAsync()
        {
            var prefab = Manager.Context.LocationSettings.GetPrefab(LocationId);
            _instance = Object.Instantiate(prefab);
            _locations = _instance.GetComponent<ServiceBattleLocations>();
            _locations.Initialize(Manager, this);
            _locations.SwitchToMainLocation();
            return UniTask.CompletedTask;
        }

        protected override UniTask OnExitAsync()
        {
            _locations.Dispose();
            Object.Destroy(_instance);
            // Clearing the references turns Tick and FixedTick into no-ops until the next enter.
            _locations = null;
            _instance = null;
            return UniTask.CompletedTask;
        }

        public override void Tick(float dt)
        {
            // The component is null before the first enter and after each exit.
            if (_locations != null)
                _locations.Tick(dt);
        }

        public override void FixedTick(float fDt)
        {
            if (_locations != null)
                _locations.FixedTick(fDt);
        }
    }
}
