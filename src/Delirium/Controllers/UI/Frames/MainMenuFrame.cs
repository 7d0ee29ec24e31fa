/*
 * Main menu frame that, on initialization, hides every child placed under it in the editor and
 * builds a TvMenu at runtime instead, handing it the start callback so that choosing start
 * switches the manager to the battle state. The exit callback quits the application.
 */
using Delirium.Core;
using Delirium.Frames;
using UnityEngine;
using UnityEngine.UI;
using Delirium.TV;

namespace Delirium.Controllers.UI.Frames
{
    public class MainMenuFrame : Frame
    {
        [SerializeField] private Button _startButton;
        [SerializeField] private Button _exitButton;

        protected override void Initialized()
        {
            foreach (Transform child in transform) child.gameObject.SetActive(false);
            // The menu object is created from code and parented without keeping its world
            // position, so it takes this frame's layout.
            var root = new GameObject("TV.exe Menu Controller");
            var menu = root.AddComponent<TvMenu>();
            menu.transform.SetParent(transform, false);
            menu.Initialize(OnStartButtonClicked);
        }

        protected override void DisposeCore()
        {
            _startButton.onClick.RemoveListener(OnStartButtonClicked);
            _exitButton.onClick.RemoveListener(OnExitButtonClicked);
        }

        protected override void OnShow()
        {
        }

        protected override void OnHide()
        {
        }

        private void OnStartButtonClicked() => Manager.ChangeState(GameState.Battle);

        private void OnExitButtonClicked() => Application.Quit();
    }
}
