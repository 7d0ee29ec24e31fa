/*
 * Passes Enable and Disable straight to the news view given in Initialize, so Initialize must run
 * first.
 */
namespace Delirium.Core.Battle.News
{
    public class NewsMinigameController
    {
        private NewsView _newsView;

        public void Initialize(NewsView newsView)
        {
            _newsView = newsView;
        }
        
        public void Enable()
        {
            _newsView.Enable();
        }

        public void Disable()
        {
            _newsView.Disable();
        }
    }
}
