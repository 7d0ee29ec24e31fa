// Stand-in for Unity's scene management (UnityEngine.SceneManagement): the namespace's SceneManager, with no members since the game loads no scenes.
namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// The game only imports this namespace and builds everything from Resources, so no scene
    /// operation is offered here.
    /// </summary>
    public static class SceneManager
    {
    }
}
