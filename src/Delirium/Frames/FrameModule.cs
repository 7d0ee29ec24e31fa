/*
 * Creates, caches and destroys UI frames. Initialize maps each configured frame type name to a
 * prefab, taken from the settings or loaded from Resources. Get finds the prefab for the requested
 * type, reuses the frame already stored for the context or instantiates, initializes and stores a
 * new one under the frames canvas, and then places it among its siblings by priority. Frames are
 * keyed by context, so one type can have several instances. The release methods dispose and
 * destroy frames, skipping the transition frame type unless it is released directly by its
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Delirium.Controllers.UI.Frames;
using UnityEngine;

namespace Delirium.Frames
{
    using Core;
    public sealed class FrameModule : IFrameModule
    {
        private readonly GameManager _manager;
        private readonly Transform _rootParent;
        /// <summary>
        /// Frame type to prefab, filled by Initialize; Get returns null for any type missing here.
        /// </summary>
        private readonly Dictionary<Type, GameObject> _map;
        /// <summary>
        /// Live frames keyed by their context, so reuse depends on the context object given.
        /// </summary>
        private readonly Dictionary<IFrameContext, Frame> _frames;
        /// <summary>
        /// Contexts are collected here first because removing from the frames dictionary while
        /// enumerating it would throw.
        /// </summary>
        private readonly Queue<IFrameContext> _framesToRelease;
        /// <summary>
        /// Exact types skipped by ReleaseFrames and ReleaseFrame&lt;T&gt;.
        /// </summary>
        private readonly List<Type> _persistentFrames;

        public FrameModule(GameManager manager)
        {
            _manager = manager;

            // The manager's context must already hold the frames canvas when the module is
            // constructed.
            _rootParent = _manager.Context.FramesCanvas.transform;
            _map = new Dictionary<Type, GameObject>();
            _frames = new Dictionary<IFrameContext, Frame>();
            _framesToRelease = new Queue<IFrameContext>();
            _persistentFrames = new List<Type>
            {
                typeof(TransitionFrame)
            };
        }

        public void Initialize()
        {
            foreach (var frameInfo in _manager.Context.FramesSettings.Frames)
            {
                var type = FindType(frameInfo.Type);

                if (type == null)
                {
                    // An unknown type name stops Initialize entirely, unlike a missing prefab,
                    // which only logs.
                    throw new Exception($"Type {frameInfo.Type} not found");
                }

                // For duplicate entries the first one wins and later ones only log a warning.
                if (_map.ContainsKey(type) == false)
                {
                    // An unset prefab falls back to Resources: a type named X loads from the path
                    // Frames/X.
                    var prefab = frameInfo.Prefab ? frameInfo.Prefab : Resources.Load<GameObject>($"Frames/{frameInfo.Type}");

                    if (prefab == null)
                    {
                        // ReSharper disable once LocalizableElement
                        Debug.LogError($"Failed to load prefab for frame type: {frameInfo.Type}");
                        // A type whose prefab can't be found is left unmapped, so Get for it
                        // returns null.
                        continue;
                    }

                    _map.Add(type, prefab);
                }
                else
                {
                    // ReSharper disable once LocalizableElement
                    Debug.LogWarning($"Frame {frameInfo.Type} already exists");
                }
            }
        }

        /// <summary>
        /// Searches every loaded assembly for a Frame subclass with this simple name, returning the
        /// first match in assembly order, so two frame classes with the same short name in
        /// different namespaces can't both be addressed.
        /// </summary>
        private Type FindType(string typeName)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                var type = assembly.GetTypes().FirstOrDefault(t => t.Name == typeName && typeof(Frame).IsAssignableFrom(t));

                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }

        /// <summary>
        /// Persistent frames are destroyed here too, and the type map is cleared, so Get returns
        /// null until Initialize runs again.
        /// </summary>
        public void Dispose()
        {
            foreach (var instance in _frames.Values)
            {
                // Unity's null check skips frames whose objects were already destroyed elsewhere.
                if (instance != null)
                {
                    instance.Dispose();
                    UnityEngine.Object.Destroy(instance.gameObject);
                }
            }

            _frames.Clear();
            _framesToRelease.Clear();
            _map.Clear();
        }

        T IFrameModule.Get<T>()
        {
            var type = typeof(T);
            IFrameContext context = null;

            // The lookup uses the exact type T, so T must be the registered type itself.
            if (!_map.TryGetValue(type, out var prefab))
            {
                return null;
            }

            foreach (var (ctx, frame) in _frames)
            {
                // Exact type comparison: subclasses of T don't match here. With several frames of
                // type T, the last one found in enumeration supplies the context.
                if (type != frame.GetType()) continue;
                context = ctx;
            }

            // With no existing frame of this type, a new default context becomes the key for a new
            // instance.
            context ??= new DefaultFrameContext();

            return Get<T>(prefab, context);
        }

        T IFrameModule.Get<T>(IFrameContext context)
        {
            if (!_map.TryGetValue(typeof(T), out var prefab))
            {
                return null;
            }

            return Get<T>(prefab, context);
        }

        bool IFrameModule.IsOpened<T>()
        {
            foreach (var frame in _frames.Values)
            {
                // Matches subclasses too, and returns the Active state of the first match only,
                // even if a later frame of the same type is open.
                if (frame is T)
                {
                    return frame.Active;
                }
            }

            return false;
        }

        /// <summary>
        /// An unknown context reports false.
        /// </summary>
        bool IFrameModule.IsOpened(IFrameContext context)
            => _frames.TryGetValue(context, out var frame) && frame.Active;

        void IFrameModule.ReleaseFrames()
        {
            foreach (var (context, frame) in _frames)
            {
                if(_persistentFrames.Contains(frame.GetType()))
                    continue;

                _framesToRelease.Enqueue(context);
            }

            while (_framesToRelease.Count > 0)
            {
                var context = _framesToRelease.Dequeue();
                ReleaseFrame(context);
            }
        }

        void IFrameModule.ReleaseFrame<T>()
        {
            // The persistence check compares exact types, while the T test also matches
            // subclasses.
            foreach (var (context, frame) in _frames)
            {
                if(_persistentFrames.Contains(frame.GetType()))
                    continue;

                if (frame is T)
                {
                    _framesToRelease.Enqueue(context);
                }
            }

            while (_framesToRelease.Count > 0)
            {
                var context = _framesToRelease.Dequeue();
                ReleaseFrame(context);
            }
        }

        /// <summary>
        /// Releasing by context bypasses the persistent list, so this can destroy the transition
        /// frame.
        /// </summary>
        void IFrameModule.ReleaseFrame(IFrameContext context) => ReleaseFrame(context);


        private T Get<T>(GameObject prefab, IFrameContext context) where T : Frame
        {
            try
            {
                if (_frames.TryGetValue(context, out var frame) == false)
                {
                    if (prefab == null)
                    {
                        // ReSharper disable once LocalizableElement
                        Debug.LogError($"Prefab for {typeof(T)} is null!");
                        return null;
                    }

                    var instance = UnityEngine.Object.Instantiate(prefab, _rootParent);

                    frame = instance.GetComponent<T>();

                    if (frame == null)
                    {
                        // ReSharper disable once LocalizableElement
                        Debug.LogError($"Prefab {prefab.name} doesn't have component {typeof(T)}");
                        // The instance is destroyed so a prefab without the component leaves
                        // nothing behind on the canvas.
                        UnityEngine.Object.Destroy(instance);
                        return null;
                    }

                    frame.Initialize(_manager, context);
                    _frames.Add(context, frame);
                }

                // The sibling index is recomputed on every Get, including for a frame that already
                // existed.
                var siblingIndex = CalculateFrameSiblingIndex(frame);

                frame.transform.SetSiblingIndex(siblingIndex);

                return (T)frame;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                // The exception is logged and then rethrown unchanged to the caller.
                throw;
            }
        }

        /// <summary>
        /// Counts stored frames with a strictly lower priority. Example: stored priorities 1000,
        /// 1000 and 9000 with a source of 1100 give index 2, after the two default frames and
        /// before the loading one. Equal priorities aren't counted, so the frame lands before its
        /// peers and draws beneath them. The frame's own entry never counts because its priority is
        /// not greater than itself.
        /// </summary>
        private int CalculateFrameSiblingIndex(IPriority sourcePriority)
        {
            var index = 0;

            foreach (var frame in _frames.Values.OfType<IPriority>())
            {
                if (sourcePriority.Priority > frame.Priority)
                {
                    index++;
                }
            }

            return index;
        }

        private void ReleaseFrame(IFrameContext context)
        {
            // An unknown context is ignored.
            if (!_frames.Remove(context, out var frame)) return;

            if (frame != null)
            {
                frame.Dispose();
                UnityEngine.Object.Destroy(frame.gameObject);
            }
        }
    }
}
