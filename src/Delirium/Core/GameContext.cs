using Delirium.Frames;
using Game.Locations;
using UnityEngine;

namespace Delirium.Core
{
    /// <summary>
    /// Inspector-assigned references of the GameManager prefab, read by FrameModule and the game
    /// states.
    /// </summary>
    public class GameContext : MonoBehaviour
    {
        [SerializeField] private Canvas _framesCanvas;
        [SerializeField] private FramesSettings _framesSettings;
        [SerializeField] private LocationSettings _locationSettings;

        public Canvas FramesCanvas => _framesCanvas;
        public FramesSettings FramesSettings => _framesSettings;
        public LocationSettings LocationSettings => _locationSettings;
    }
}
