/*
 * Inspector-assigned references for the menu location, exposed read-only: the buttons container
 * and the start, settings, authors, sketch and exit buttons that MenuLocation waits on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Locations.Contexts
{
    public class MenuLocationContext : MonoBehaviour
    {
        [SerializeField] private GameObject _buttonsParent;
        [SerializeField] private Button _startButton;
        [SerializeField] private Button _settingsButton;
        [SerializeField] private Button _authorsButton;
        [SerializeField] private Button _sketchButton;
        [SerializeField] private Button _exitButton;

        public GameObject ButtonsParent => _buttonsParent;
        public Button StartButton => _startButton;
        public Button SettingsButton => _settingsButton;
        public Button AuthorsButton => _authorsButton;
        public Button SketchButton => _sketchButton;
        public Button ExitButton => _exitButton;
    }
}
