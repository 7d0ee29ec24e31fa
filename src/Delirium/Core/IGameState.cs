/*
 * Describes a game state that is entered with the game manager and exited, both asynchronously,
 * then run and ticked per frame and per fixed step.
 */
using Cysharp.Threading.Tasks;

namespace Delirium.Core
{
    public interface IGameState
    {
        UniTask EnterAsync(GameManager manager);
        UniTask ExitAsync();

        void Run();
        void Tick(float dt);
        void FixedTick(float fDt);
    }
}
