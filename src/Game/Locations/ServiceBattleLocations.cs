/*
 * Owns the menu and main locations, initializes and disposes both together, and switches which one
 * is shown. A private mode records the current choice so that Tick and FixedTick reach only the
 * visible location. Before either switch call, the mode is None and neither location is ticked.
 */
using Delirium.Core;
using UnityEngine;

namespace Game.Locations
{
    public class ServiceBattleLocations : MonoBehaviour
    {
        [SerializeField] private MenuLocation _menuLocation;
		[SerializeField] private MainLocation _mainLocation;
		
        private ServiceMode _serviceMode = ServiceMode.None;
		private GameManager _gameManager;
        private BattleState _battleState;

        public MenuLocation MenuLocation => _menuLocation;
		public MainLocation MainLocation => _mainLocation;

        public void Initialize(GameManager gameManager, BattleState battleState)
        {
            _gameManager = gameManager;
			_battleState = battleState;
			
			// Both locations are initialized up front, so the main location builds its TV view
			// here even while the menu is showing.
			_menuLocation.Initialize(_gameManager, _battleState);
            _mainLocation.Initialize(_gameManager, _battleState);
        }

        public void Dispose()
        {
            _menuLocation.Dispose();
            _mainLocation.Dispose();
        }

		public void SwitchToMenuLocation()
        {
            _serviceMode = ServiceMode.Menu;
            _menuLocation.Enable();
            _mainLocation.Disable();
        }

        public void SwitchToMainLocation()
        {
			Debug.Log("Switch to Main Location");
            _serviceMode = ServiceMode.Main;
			_mainLocation.Enable();
            // Disabling the menu cancels its cancellation source, which ends any pending
            // WaitForAnyButtonAsync with a cancellation.
            _menuLocation.Disable();
        }

        public void Tick(float dt)
        {
            switch (_serviceMode)
            {
                case ServiceMode.Menu:
                    _menuLocation.Tick(dt);
                    break;
                case ServiceMode.Main:
                    _mainLocation.Tick(dt);
                    break;
            }
        }

        public void FixedTick(float dt)
        {
            switch (_serviceMode)
            {
                case ServiceMode.Menu:
                    _menuLocation.FixedTick(dt);
                    break;
                case ServiceMode.Main:
                    _mainLocation.FixedTick(dt);
                    break;
            }
        }

        private enum ServiceMode
        {
            None = 0,
            Menu = 1,
            Main = 2
        }
    }
}
