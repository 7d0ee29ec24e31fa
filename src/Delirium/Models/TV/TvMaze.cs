/*
 * Two models of the television event that report to the UI only through events and read-only
 * state. In TvMaze the player collects dots while two cars chase, and Tick advances it in small
 * substeps: player first, then each car with a catch test. TvSession is a phase machine with a
 * countdown and six channels whose completion reveals letters of a code. Completion counts trigger
 * two timed attacks, and a correct code leads to victory.
 */
namespace Delirium.Models.TV;

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Maze grid of cells with fixed walls, chased by two cars</summary>
public sealed class TvMaze
{
    /// <summary>
    /// Cell is where the actor is heading or standing, From the cell it left, and Travel its
    /// progress between them from 0 to 1, where 1 means it is at Cell.
    /// </summary>
    public sealed class Actor { public int Cell; public int From; public float Travel = 1f; }
    /// <summary>
    /// Direction d steps by (Dx[d], Dy[d]): 0 is +x, 1 is +y, 2 is -x and 3 is -y.
    /// </summary>
    public static readonly int[] Dx = { 1, 0, -1, 0 }, Dy = { 0, 1, 0, -1 };
    public readonly int Width, Height;
    /// <summary>
    /// One bitmask per cell at index x + y * Width; bit d opens direction d, and 0 means the cell
    /// is not part of the maze.
    /// </summary>
    public readonly int[] Edges;
    public readonly HashSet<int> Dots;
    public readonly Actor Player = new();
    public readonly Actor[] Cars = new[] { new Actor(), new Actor() };
    public event Action Hit, Dot;
    private readonly int _start;
    private readonly int[] _carStarts;

    
    public int DesiredDirection { get; set; } = -1;
    public int Direction { get; private set; }
    public float Grace { get; private set; }
    public bool Won => Dots.Count == 0;

    public TvMaze(int width, int height, int[] edges)
    {
        Width = width; Height = height; Edges = (int[])edges.Clone();
        if (edges.Length != width * height || !edges.Any(x => x != 0)) throw new ArgumentException("The existing maze must be configured before playing.");
        // Dots go on open cells where x + y is a multiple of 3; with width 7, cell 9 is (2, 1) and
        // gets one.
        Dots = new(Enumerable.Range(0, edges.Length).Where(i => edges[i] != 0 && ((i % width + i / width) % 3) == 0));
        // The player starts at the open cell nearest the bottom middle and the cars at those
        // nearest the top corners; the start cell's dot is removed.
        _start = Nearest(width / 2, height - 1);
        _carStarts = new[] { Nearest(0, 0), Nearest(width - 1, 0) };
        ResetActors(); Dots.Remove(_start);
    }

    public int Neighbor(int cell, int direction)
    {
        // Returns -1 for an invalid direction or a closed edge; the result is not bounds-checked,
        // so edges must never open past the grid border.
        if (direction is < 0 or > 3 || (Edges[cell] & (1 << direction)) == 0) return -1;
        return cell + Dx[direction] + Dy[direction] * Width;
    }

    public int Nearest(int x, int y)
    {
        // Uses Manhattan distance to every open cell, with ties keeping the lowest index;
        // coordinates outside the grid are accepted.
        var result = -1; var score = int.MaxValue;
        for (var i = 0; i < Edges.Length; i++) if (Edges[i] != 0)
            {
                var current = Math.Abs(i % Width - x) + Math.Abs(i / Width - y); if (current >= score) continue;
                score = current;
                result = i;
            }
        return result;
    }

    public int NextTowards(int start, int target)
    {
        if (start == target) return start;
        // Breadth-first search along open edges; previous doubles as the visited set, and an
        // unreachable target returns start, so the car stays put.
        var previous = Enumerable.Repeat(-1, Edges.Length).ToArray(); var queue = new Queue<int>();
        queue.Enqueue(start); previous[start] = start;
        while (queue.Count > 0)
        {
            var cell = queue.Dequeue();
            for (var d = 0; d < 4; d++)
            {
                var next = Neighbor(cell, d);
                if (next < 0 || previous[next] >= 0) continue;
                previous[next] = cell;
                // On reaching the target, walk predecessors back to the cell whose predecessor is
                // start, which is the first step of a shortest path.
                if (next == target)
                {
                    while (previous[next] != start) next = previous[next];
                    return next;
                }
                queue.Enqueue(next);
            }
        }
        return start;
    }

    /// <summary>
    /// Linear interpolation between From and Cell; From x 2, Cell x 3 and Travel 0.25 give 2.25.
    /// </summary>
    public float X(Actor actor) { return actor.From % Width * (1 - actor.Travel) + actor.Cell % Width * actor.Travel; }
    public float Y(Actor actor) { return actor.From / Width * (1 - actor.Travel) + actor.Cell / Width * actor.Travel; }

    public void Tick(float dt)
    {
        if (Won || dt <= 0) return;
        while (dt > 0)
        {
            // dt is split into substeps of at most 1/40 s; 0.06 runs as 0.025, 0.025 and 0.01.
            var step = Math.Min(dt, 1f / 40); dt -= step;
            Grace = Math.Max(0, Grace - step);
            MovePlayer(step);
            if (Won) return;
            for (var i = 0; i < 2; i++)
            {
                var car = Cars[i];
                car.Travel = Math.Min(1, car.Travel + step * (i == 0 ? 2.4f : 2.1f));
                // Cars move 2.4 and 2.1 cells per second and choose a next step only on arrival
                // while Grace is 1.5 or less, so they wait about 2.5 s after each reset.
                if (car.Travel >= 1 && Grace <= 1.5f)
                {
                    // Car 0 chases the player's cell; car 1 aims at the open cell nearest a point
                    // three cells ahead in the player's Direction.
                    var target = i == 0 ? Player.Cell : Nearest(Player.Cell % Width + Dx[Direction] * 3, Player.Cell / Width + Dy[Direction] * 3);
                    BeginMove(car, NextTowards(car.Cell, target));
                }
                var dx = X(car) - X(Player); var dy = Y(car) - Y(Player);
                // A catch needs expired Grace and a squared distance under 0.5; it resets every
                // actor but keeps collected dots, fires Hit and drops the rest of dt.
                if (Grace <= 0 && dx * dx + dy * dy < 0.5f) { ResetActors(); Hit?.Invoke(); return; }
            }
        }
    }

    private void MovePlayer(float dt)
    {
        if (DesiredDirection < 0) return;
        // The player moves 5.4 cells per second once DesiredDirection is set, and dots are
        // collected only on arriving at a cell.
        Player.Travel = Math.Min(1, Player.Travel + dt * 5.4f);
        if (Player.Travel < 1) return;
        if (Dots.Remove(Player.Cell)) Dot?.Invoke();
        var next = Neighbor(Player.Cell, DesiredDirection);
        // Turn if the desired direction is open, otherwise keep going the current way, or stop
        // when both are closed; Direction changes only on a successful turn.
        if (next >= 0) Direction = DesiredDirection; else next = Neighbor(Player.Cell, Direction);
        if (next >= 0) BeginMove(Player, next);
    }

    private static void BeginMove(Actor actor, int target)
    {
        // A same-cell target leaves Travel at 1, so the actor is reconsidered on the next substep.
        if (actor.Cell == target) return;
        actor.From = actor.Cell; actor.Cell = target; actor.Travel = 0;
    }

    private void ResetActors()
    {
        Player.Cell = Player.From = _start; Player.Travel = 1;
        for (var i = 0; i < 2; i++) { Cars[i].Cell = Cars[i].From = _carStarts[i]; Cars[i].Travel = 1; }
        DesiredDirection = -1; Direction = 0; Grace = 4;
    }
}

/// <summary>Hidden Easter egg rules for the cathode-ray tube television</summary>
[Serializable]
public class TvRules
{
    /// <summary>
    /// Tuning passes while brightness and contrast are each within TuneTolerance of their targets
    /// for TuneHold seconds.
    /// </summary>
    public float TuneBrightness = .7F, TuneContrast = .35F, TuneTolerance = .09F, TuneHold = 1;
    public float Duration = 360, AttackDuration = 10;
    public int ClickTarget = 24, FirstAttackAfter = 3, SecondAttackAfter = 5;
}

/// <summary>Main finite state machine of the hidden horror event</summary>
public enum TvPhase { Intro, Playing, ClickAttack, TuneAttack, Dying, Victory, Credits }

/// <summary>Hidden television stealth/attention game, independent from UI</summary>
public sealed class TvSession
{
    /// <summary>
    /// Six characters, one per channel; Letter(i) shows character i once channel i is complete.
    /// </summary>
    public const string Password = "ICUDID";
    public readonly TvRules Rules;
    public TvPhase Phase { get; private set; } = TvPhase.Intro;
    public float TimeLeft { get; private set; }
    public int Channel { get; private set; }
    public int Clicks { get; private set; }
    public float AttackLeft => Math.Max(0, Rules.AttackDuration - _phaseTime);
    public int CompletedCount => _completed.Count(x => x);
    public bool IsComplete(int channel) => channel is >= 0 and < 6 && _completed[channel];
    /// <summary>
    /// For example, with channels 0 and 2 complete: character 0, _, character 2, _, _, _, separated
    /// by two spaces.
    /// </summary>
    public string Letters => string.Join("  ", Enumerable.Range(0, 6).Select(Letter));
    public bool IsInteractive => Phase == TvPhase.Playing;
    public string DeathReason { get; private set; }
    public event Action Changed;
    public event Action<float, string> Penalized;
    public event Action<string> Sound;
    private readonly bool[] _completed = new bool[6];
    private bool _firstAttack, _secondAttack;
    private float _phaseTime, _tuneHold;

    public TvSession(TvRules rules = null)
    {
        Rules = rules ?? new TvRules();
        TimeLeft = Rules.Duration;
    }

    public void SkipIntro() { if (Phase == TvPhase.Intro) SetPhase(TvPhase.Playing); }

    public void Tick(float dt)
    {
        if (dt <= 0 || float.IsNaN(dt) || float.IsInfinity(dt)) return;
        _phaseTime += dt;
        // Intro advances by itself after 3 s and Victory moves to Credits after 4 s, while Dying
        // and Credits freeze. The countdown and the attack timers run only in Playing and the
        // attacks.
        if (Phase == TvPhase.Intro) { if (_phaseTime >= 3) SetPhase(TvPhase.Playing); return; }
        if (Phase is TvPhase.Dying or TvPhase.Credits) return;
        if (Phase == TvPhase.Victory) { if (_phaseTime >= 4) SetPhase(TvPhase.Credits); return; }
        TimeLeft = Math.Max(0, TimeLeft - dt);
        if (TimeLeft <= 0) { Die("Время вышло."); return; }
        if ((Phase is TvPhase.ClickAttack or TvPhase.TuneAttack) && AttackLeft <= 0) Die("Сигнал потерян.");
    }

    public void Switch(int direction)
    {
        if (!IsInteractive) return;
        // Adding 6 keeps the sum non-negative; channel 0 with direction -1 or -7 gives (0 - 1 + 6)
        // % 6 = 5.
        Channel = (Channel + direction % 6 + 6) % 6;
        Sound?.Invoke("channel");
        Changed?.Invoke();
    }

    public void Complete(int channel)
    {
        if (!IsInteractive || channel != Channel || IsComplete(channel)) return;
        _completed[channel] = true;
        Sound?.Invoke("letter");
        // The first attack is checked first, so if one completion reaches both thresholds the
        // second attack waits for a later completion; the attack branches raise Changed through
        // SetPhase.
        if (!_firstAttack && CompletedCount >= Rules.FirstAttackAfter)
        {
            _firstAttack = true;
            Clicks = 0;
            SetPhase(TvPhase.ClickAttack);
        }
        else if (!_secondAttack && CompletedCount >= Rules.SecondAttackAfter)
        {
            _secondAttack = true;
            SetPhase(TvPhase.TuneAttack);
        }
        else Changed?.Invoke();
    }

    public void Penalize(float seconds, string reason)
    {
        if (!IsInteractive || seconds <= 0) return;
        TimeLeft = Math.Max(0, TimeLeft - seconds);
        Penalized?.Invoke(seconds, reason);
        Sound?.Invoke("error");
        if (TimeLeft <= 0) Die("Время вышло.");
    }

    public void AttackClick()
    {
        if (Phase != TvPhase.ClickAttack) return;
        Clicks++;
        Sound?.Invoke("attackClick");
        if (Clicks >= Rules.ClickTarget) SetPhase(TvPhase.Playing);
    }

    public void Tune(float brightness, float contrast, float dt)
    {
        if (Phase != TvPhase.TuneAttack) return;
        var fit = Math.Abs(brightness - Rules.TuneBrightness) <= Rules.TuneTolerance && Math.Abs(contrast - Rules.TuneContrast) <= Rules.TuneTolerance;
        // Any update outside tolerance resets the hold; four fitting calls with dt 0.25 reach 1.0
        // and meet the default TuneHold.
        _tuneHold = fit ? _tuneHold + Math.Max(0, dt) : 0;
        if (_tuneHold >= Rules.TuneHold) SetPhase(TvPhase.Playing);
    }

    public bool SubmitPassword(string value)
    {
        if (!IsInteractive) return false;
        // Input is trimmed and compared ignoring case; a null or wrong value costs 10 s through
        // Penalize.
        if (string.Equals(value?.Trim(), Password, StringComparison.OrdinalIgnoreCase)) { SetPhase(TvPhase.Victory); return true; }
        Penalize(10, "Неверный код"); return false;
    }

    private void Die(string reason) { DeathReason = reason; SetPhase(TvPhase.Dying); }

    /// <summary>
    /// Each phase change resets the phase timer and the tune hold, plays a sound named after the
    /// phase and raises Changed.
    /// </summary>
    private void SetPhase(TvPhase phase)
    {
        Phase = phase;
        _phaseTime = 0;
        _tuneHold = 0;
        Sound?.Invoke(phase.ToString());
        Changed?.Invoke();
    }

    private string Letter(int i) => _completed[i] ? Password[i].ToString() : "_";
}
