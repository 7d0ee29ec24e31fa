/*
 * TV channel with index 4 that draws a maze game over a cropped picture and drives a TvMaze built
 * from the maze data in TvAssets. Each Tick turns Player/Move input into a direction, advances the
 * model, then syncs dot visibility, the player and two car sprites, and the counter; a win
 * completes the channel. Model events route collisions to a 15-second penalty and dot pickups to a
 * sound.
 */
using System;
using System.Collections.Generic;
using Delirium.Models.TV;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Delirium.TV
{
    public sealed class TvPacmanChannel : TvChannel
    {
        private readonly RawImage _player;
        private readonly InputAction _move;
        private readonly Dictionary<int, RawImage> _dots = new();
        private readonly RawImage[] _cars = new RawImage[2];
        private readonly Text _counter;
        private const float Scale = 410f / 590f;

        public TvPacmanChannel(TvSession s, TvAssets a, TvAudio audio, Transform parent) : base(s, a, audio, parent, 4)
        {
            TvUi.Text(Root, Font, "ПАКМАН  /  WASD или стрелки. Собери все точки.", new Rect(10, 0, 760, 40), 23);
            TvUi.Art(Root, a.Get("0356"), new Rect(112, 45, 800 * Scale, 590 * Scale),
                TvUi.Crop(560, 290, 800, 590));
            Model = new TvMaze(a.MazeWidth, a.MazeHeight, a.MazeEdges);
            foreach (var dot in Model.Dots)
                _dots[dot] = TvUi.Art(Root, a.Get("0326"), new Rect(Position(dot % Model.Width, dot / Model.Width).x - 3, Position(dot % Model.Width, dot / Model.Width).y - 3, 6, 6), TvUi.Crop(1083, 236, 30, 30));
            _player = TvUi.Art(Root, a.Get("0326"), new Rect(0, 0, 20, 20), TvUi.Crop(933, 198, 85, 85));
            _cars[0] = TvUi.Art(Root, a.Get("0326"), new Rect(0, 0, 18, 28), TvUi.Crop(724, 612, 132, 220));
            _cars[1] = TvUi.Art(Root, a.Get("0326"), new Rect(0, 0, 18, 28), TvUi.Crop(1030, 612, 132, 220));
            _counter = TvUi.Text(Root, Font, "", new Rect(640, 75, 135, 135), 20);
            Model.Hit += () => Session.Penalize(15f, "Столкновение — возврат на старт");
            Model.Dot += () => Audio.Play("dot");
            // Cloning gives this channel its own action instance, which SetActive enables or
            // disables and Dispose releases.
            _move = InputSystem.actions.FindAction("Player/Move", true).Clone();
            UpdateActors();
        }

        public TvMaze Model { get; }

        public override void SetActive(bool active)
        {
            base.SetActive(active);
            if (active) _move.Enable(); else _move.Disable();
        }

        public override void Tick(float dt)
        {
            if (!CanPlay) return;
            var input = _move.ReadValue<Vector2>();
            // Input below 0.1 squared magnitude keeps the previous direction. Otherwise the
            // dominant axis wins, mapping right to 0, left to 2, up to 3 and down to 1; for
            // example (0.3, -0.9) gives 1.
            if (input.sqrMagnitude > 0.1f)
                Model.DesiredDirection = Math.Abs(input.x) > Math.Abs(input.y)
                    ? input.x > 0 ? 0 : 2 : input.y > 0 ? 3 : 1;
            Model.Tick(dt);

            foreach (var pair in _dots) pair.Value.gameObject.SetActive(Model.Dots.Contains(pair.Key));
            UpdateActors();
            _counter.text = $"Точек:\n{Model.Dots.Count}\n\n" + (Model.Grace > 0f ? "Защита" : "");
            if (Model.Won) Complete();
        }

        /// <summary>
        /// Maps a maze cell to screen units. Cell (0,0) lands at about (160.6, 79.7), and each
        /// further cell adds 30 * Scale ≈ 20.8.
        /// </summary>
        private static Vector2 Position(float x, float y) =>
            new(112 + (70 + x * 30) * Scale,
                45 + (50 + y * 30) * Scale);

        private void UpdateActors()
        {
            Place(_player, Model.Player);
            for (var i = 0; i < 2; i++) Place(_cars[i], Model.Cars[i]);
        }

        private void Place(RawImage image, TvMaze.Actor actor)
        {
            var position = Position(Model.X(actor), Model.Y(actor));
            // The y value is negated to turn the downward maze coordinate into an anchored offset,
            // and half the sprite size is applied on each axis to center it on the cell point.
            image.rectTransform.anchoredPosition = new Vector2(
                position.x - image.rectTransform.sizeDelta.x / 2,
                -position.y + image.rectTransform.sizeDelta.y / 2);
        }

        public override void Dispose() => _move.Dispose();
    }
}
