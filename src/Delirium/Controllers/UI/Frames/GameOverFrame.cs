/*
 * Game-over screen frame whose single button, once initialized, asks the owning manager to switch
 * back to the menu state; disposal removes that same listener again.
 */
using Delirium.Core;
using Delirium.Frames;
using UnityEngine;
using UnityEngine.UI;

namespace Delirium.Controllers.UI.Frames
{
    public class GameOverFrame : Frame
    {
        [SerializeField] private Button _menuButton;
        
        protected override int Priority => FramePriority.Death;

        protected override void Initialized()
        {
            _menuButton.onClick.AddListener(OnMenuButtonClicked);
        }

        protected override void DisposeCore()
        {
            _menuButton.onClick.RemoveListener(OnMenuButtonClicked);
        }
        
        protected override void OnShow()
        {}
        
        protected override void OnHide()
        {}

        private void OnMenuButtonClicked()
        {
            Manager.ChangeState(GameState.Menu);
        }
    }
}
