/*
 * Lists the three top-level states the game can be in: startup, menu and battle.
 */
using Cysharp.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace Delirium.Core
{
    public enum GameState
    {
        Startup,
        Menu,
        Battle
    }
}
