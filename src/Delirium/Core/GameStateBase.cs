using Cysharp.Threading.Tasks;

namespace Delirium.Core
{
    /// <summary>
    /// Keeps the manager passed to EnterAsync and leaves every hook empty, so a state overrides
    /// only what it needs.
    /// </summary>
    public abstract class GameStateBase : IGameState
    {
        protected GameManager Manager { get; private set; }

        public UniTask EnterAsync(GameManager manager)
        {
            Manager = manager;
            return OnEnterAsync();
        }

        public UniTask ExitAsync() => OnExitAsync();

        public virtual void Run()
        {
        }

        public virtual void Tick(float dt)
        {
        }

        public virtual void FixedTick(float fDt)
        {
        }

        protected virtual UniTask OnEnterAsync() => UniTask.CompletedTask;

        protected virtual UniTask OnExitAsync() => UniTask.CompletedTask;
    }
}
