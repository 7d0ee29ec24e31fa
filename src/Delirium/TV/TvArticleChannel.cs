/*
 * TV channel with index 5 that shows a scrolling article inside a masked viewport and asks the
 * player to click the one odd letter among its lines. Clicking the viewport background costs a
 * five-second session penalty, while the letter button completes the channel; both do nothing
 * unless the channel can play. Each Tick advances a looping 30-second timer that slides the
 * article upward.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Delirium.TV
{
    public sealed class TvArticleChannel : TvChannel
    {
        private readonly RectTransform _scroll;
        private readonly RectTransform _letter;
        public float ScrollTime { get; private set; }

        public TvArticleChannel(Delirium.Models.TV.TvSession s, TvAssets a, TvAudio audio, Transform parent) : base(s, a, audio, parent, 5)
        {
            TvUi.Text(Root, Font, "АРХИВ / Найди чужую букву между строк.", new Rect(10, 0, 760, 50), 24);
            var viewport = TvUi.Panel(Root, "ArticleViewport", new Rect(45, 60, 690, 365), new Color(.065f, .06f, .075f));
            viewport.gameObject.AddComponent<RectMask2D>();
            viewport.gameObject.AddComponent<TvPointer>().Click = _ =>
            {
                if (CanPlay) Session.Penalize(5f, "Это не буква");
            };
            _scroll = TvUi.Rect(viewport.transform, "Article", 0, 0, 690, 900);
            var lines = new[]
            {
                "ВАНДЕРБУМ. НОЧНАЯ АВАРИЯ", "На дороге остался полукруглый след.",
                "В машине находились водитель и пассажир.", "Пассажир погиб от полученных повреждений.",
                "Водитель выжил. Он помнит голос друга.", "Свет фар. Резкий поворот. Удар.",
                "                 D                 ", "Никто не смог изменить случившееся.",
                "Но воспоминание возвращается каждую ночь.", "Экран всё ещё светится в тёмной квартире.",
                "Запись обрывается. Начало записи…"
            };
            for (var i = 0; i < lines.Length; i++)
            {
                // Row 6 becomes a 40×48 button instead of text, at y = 70 + 6 * 65 = 460, and its
                // transform is kept for LetterVisible.
                if (i == 6)
                {
                    var letter = TvUi.Button(_scroll, Font, "D", new Rect(320, 70 + i * 65, 40, 48), ClickLetter, false);
                    _letter = (RectTransform)letter.transform;
                }
                else
                {
                    TvUi.Text(_scroll, Font, lines[i], new Rect(20, 70 + i * 65, 650, 54), 24);
                }
            }
        }

        public void ClickLetter() { if (CanPlay) Complete(); }

        public override void Tick(float dt)
        {
            if (!CanPlay) return;
            // The modulo keeps the timer in [0, 30); for example 29.9 + 0.2 becomes 0.1, which
            // restarts the scroll from the top.
            ScrollTime = (ScrollTime + dt) % 30f;
            // The offset moves linearly from -365 at time 0 to 735 at time 30, which is 1100 units
            // per loop.
            _scroll.anchoredPosition =
                new Vector2(0, ScrollTime / 30f * (11 * 100) - 365);
        }

        public bool LetterVisible
        {
            get
            {
                // Adds the letter's offset to the scroll offset; the band (-365, 0) corresponds to
                // the 365-unit viewport height.
                var y = _letter.anchoredPosition.y + _scroll.anchoredPosition.y;
                return y > -365 && y < 0;
            }
        }
    }
}
