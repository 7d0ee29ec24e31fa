// Stand-in for Unity's player loop: runs one frame of the scene (FixedUpdate, Start, Update, then plug-in work and destruction).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace UnityStub
{
    public static class Loop
    {
        private static readonly Queue<Action> Posted = new();
        private static float _fixedTime;

        /// <summary>Raised once per frame after every Update, with Time.deltaTime.</summary>
        public static event Action<float> Tick;
        /// <summary>Raised when a fresh game is booted, so static state can be cleared.</summary>
        public static event Action Reset;

        public static void Post(Action action) { lock (Posted) Posted.Enqueue(action); }

        internal static void RaiseReset()
        {
            lock (Posted) Posted.Clear();
            _fixedTime = 0;
            Reset?.Invoke();
        }

        internal static void Frame(float dt)
        {
            Time.deltaTime = dt; Time.time += dt; Time.unscaledTime += dt; Time.frameCount++;
            for (_fixedTime += dt; _fixedTime >= Time.fixedDeltaTime; _fixedTime -= Time.fixedDeltaTime)
                foreach (var b in Scene.Running()) if (b.isActiveAndEnabled) Messages.Send(b, "FixedUpdate");
            foreach (var b in Scene.Running().Where(b => !b.started))
                if (b.isActiveAndEnabled && !b.started) { b.started = true; Messages.Send(b, "Start"); }
            foreach (var b in Scene.Running())
                if (b.started && b.isActiveAndEnabled) Messages.Send(b, "Update");
            try { Tick?.Invoke(dt); } catch (Exception e) { Debug.LogException(e); }
            Drain();
            Scene.FlushDestroyed();
        }

        internal static void Drain()
        {
            for (var guard = 0; guard < 10000; guard++)
            {
                Action next;
                lock (Posted) { if (Posted.Count == 0) return; next = Posted.Dequeue(); }
                try { next(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>Makes await continuations come back on the frame loop.</summary>
        internal sealed class Context : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Loop.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
