/*
 * Menu location whose main job is letting a caller await the next menu button press. Initialize
 * creates a cancellation source, and Disable and Dispose cancel it through a shared utility, which
 * ends any wait in progress.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using Delirium.Shared;
using Delirium.Core;
using Game.Locations.Contexts;
using UnityEngine;

namespace Game.Locations
{
    public class MenuLocation : MonoBehaviour, ILocation<BattleState>
    {
        [SerializeField] private MenuLocationContext _context;
        
        private CancellationTokenSource _cts;

        public void Initialize(GameManager gameManager, BattleState state)
        {
            _cts = new CancellationTokenSource();
        }

        public void Dispose()
        {
            CancellationTokenSourceUtility.CancelAndDispose(ref _cts);
        }

        public void Enable()
        {
            gameObject.SetActive(true);
        }

        public void Disable()
        {
            CancellationTokenSourceUtility.CancelAndDispose(ref _cts);
            gameObject.SetActive(false);
        }

        public void Tick(float dt)
        {
        }

        public void FixedTick(float fDt)
        {
        }

        /// <summary>
        /// All five buttons feed one completion source. The first click sets the result and removes
        /// every listener; a later click does nothing because TrySetResult returns false.
        /// </summary>
        public async UniTask<MenuButtonType> WaitForAnyButtonAsync(CancellationToken externalToken = default)
        {
            var tcs = new UniTaskCompletionSource<MenuButtonType>();

            void Raise(MenuButtonType type)
            {
                if (tcs.TrySetResult(type))
                    Cleanup();
            }

            void OnStart() => Raise(MenuButtonType.Start);
            void OnSettings() => Raise(MenuButtonType.Settings);
            void OnAuthors() => Raise(MenuButtonType.Authors);
            void OnSketch() => Raise(MenuButtonType.Sketch);
            void OnExit() => Raise(MenuButtonType.Exit);

            _context.StartButton.onClick.AddListener(OnStart);
            _context.SettingsButton.onClick.AddListener(OnSettings);
            _context.AuthorsButton.onClick.AddListener(OnAuthors);
            _context.SketchButton.onClick.AddListener(OnSketch);
            _context.ExitButton.onClick.AddListener(OnExit);

            void Cleanup()
            {
                _context.StartButton.onClick.RemoveListener(OnStart);
                _context.SettingsButton.onClick.RemoveListener(OnSettings);
                _context.AuthorsButton.onClick.RemoveListener(OnAuthors);
                _context.SketchButton.onClick.RemoveListener(OnSketch);
                _context.ExitButton.onClick.RemoveListener(OnExit);
            }

            // The wait ends on whichever comes first: a click, the location's own source, the
            // caller's token, or destruction of this component. When _cts is null, the location's
            // part is CancellationToken.None.
            using var linked = CancellationTokenSource.CreateLinkedTokenSource(
                _cts?.Token ?? CancellationToken.None,
                externalToken,
                this.GetCancellationTokenOnDestroy()
            );

            try
            {
                // On cancellation, the await throws OperationCanceledException. The finally block
                // removes the listeners in every outcome, so after a click Cleanup runs twice, and
                // removing an absent listener has no effect.
                return await tcs.Task.AttachExternalCancellation(linked.Token);
            }
            finally
            {
                Cleanup();
            }
        }
    }
}
