using Cysharp.Threading.Tasks;
using Delirium.Controllers.UI.Frames;

namespace Delirium.Core
{
    /// <summary>
    /// Shows the main menu frame while the state is current.
    /// </summary>
    public class MenuState : GameStateBase
    {
        private MainMenuFrame _mainMenuFrame;

        protected override UniTask OnEnterAsync()
        {
            _mainMenuFrame = Manager.Frames.Get<MainMenuFrame>();
            _mainMenuFrame.Show();
            return UniTask.CompletedTask;
        }

        /// <summary>
        /// The frame itself is destroyed afterwards, when GameManager releases the frames.
        /// </summary>
        protected override UniTask OnExitAsync()
        {
            if (_mainMenuFrame != null)
                _mainMenuFrame.Hide();

            _mainMenuFrame = null;
            return UniTask.CompletedTask;
        }
    }
}
