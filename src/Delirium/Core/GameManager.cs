using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Delirium.Controllers.UI.Frames;
using Delirium.Frames;
using UnityEngine;

namespace Delirium.Core
{
    /// <summary>
    /// Entry point of the game. Created from the GameManager prefab at startup, it owns the frames
    /// and runs one game state at a time, starting with the menu.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        private const string PrefabPath = "GameManager";

        [SerializeField] private GameContext _context;

        private FrameModule _frames;
        private Dictionary<GameState, IGameState> _states;
        private IGameState _currentState;

        public GameContext Context => _context;
        public IFrameModule Frames => _frames;

        [RuntimeInitializeOnLoadMethod]
        private static void Bootstrap()
        {
            var prefab = Resources.Load<GameObject>(PrefabPath);

            if (prefab == null)
            {
                Debug.LogError($"Failed to load prefab: {PrefabPath}");
                return;
            }

            Instantiate(prefab);
        }

        private void Awake()
        {
            _frames = new FrameModule(this);
            _frames.Initialize();

            _states = new Dictionary<GameState, IGameState>
            {
                { GameState.Menu, new MenuState() },
                { GameState.Battle, new BattleState() }
            };
        }

        private void Start()
        {
            ChangeState(GameState.Menu);
        }

        private void Update()
        {
            _currentState?.Tick(Time.deltaTime);
        }

        private void FixedUpdate()
        {
            _currentState?.FixedTick(Time.fixedDeltaTime);
        }

        private void OnDestroy()
        {
            _frames?.Dispose();
        }

        public void ChangeState(GameState state)
        {
            ChangeStateAsync(state).Forget();
        }

        /// <summary>
        /// The TransitionFrame covers the whole change. No state is ticked between leaving the old
        /// one and entering the new one, and the frames are released in between, except persistent
        /// ones.
        /// </summary>
        private async UniTask ChangeStateAsync(GameState state)
        {
            var transition = Frames.Get<TransitionFrame>();

            if (transition != null)
                transition.Show();

            var previous = _currentState;
            _currentState = null;

            if (previous != null)
                await previous.ExitAsync();

            Frames.ReleaseFrames();

            var next = _states[state];
            await next.EnterAsync(this);
            _currentState = next;
            next.Run();

            if (transition != null)
                transition.Hide();
        }
    }
}
