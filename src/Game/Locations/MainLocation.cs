/*
 * Main gameplay location. On Initialize it hides all children it had in the scene, builds a
 * TvGameView under a new child object, and passes it a callback that returns the GameManager to
 * the menu state. Enable and Disable toggle the whole object, and Tick forwards the frame delta to
 * the TV view once it exists.
 */
using Delirium.Core.Battle.Channels;
using Delirium.Core;
using System.Collections.Generic;
using Game.Locations.Contexts;
using UnityEngine;
using Delirium.TV;

namespace Game.Locations
{
    public class MainLocation : MonoBehaviour, ILocation<BattleState>
    {
        [SerializeField] private MainLocationContext _context;

        private IReadOnlyList<IChannelController> _channels;
		private TvGameView _tvGame;
		
		public MainLocationContext Context => _context;
        public IReadOnlyList<IChannelController> Channels => _channels;

        public void Initialize(GameManager gameManager, BattleState state)
        {
            foreach (Transform child in transform) child.gameObject.SetActive(false);
            var root = new GameObject("TV.exe Session");
            root.transform.SetParent(transform, false);
            _tvGame = root.AddComponent<TvGameView>();
            _tvGame.Initialize(() => gameManager.ChangeState(GameState.Menu));
        }

        public void Dispose()
        {
        }

        public void Enable()
        {
            gameObject.SetActive(true);
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        public void Tick(float dt)
        {
            // The null check covers any tick that arrives before Initialize.
            if (_tvGame != null) _tvGame.Tick(dt);
        }

        public void FixedTick(float fDt)
        {
        }
	}
}
