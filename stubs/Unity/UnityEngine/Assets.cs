// Stand-in for UnityEngine's asset and media types: ScriptableObject, textures, sprites, fonts, shaders, materials,
// curves, audio and the small components that only hold state (CanvasGroup, SpriteRenderer, BoxCollider2D).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// Only the constructor runs here; Unity's CreateInstance also calls the new object's Awake
        /// and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    /// <summary>Art and sound are blank placeholders that carry only their id as name.</summary>
    public class Texture : Object { public virtual int width => 0; public virtual int height => 0; }
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    public class Font : Object { }
    public class Shader : Object { }
    public class AudioClip : Object { public float length => 0; }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader ? shader.name : ""; }
        public void SetFloat(string name, float value) => _properties[name] = value;
        public void SetColor(string name, Color value) => _properties[name] = value;
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Piecewise-linear through its keys, clamped outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = Array.Empty<Keyframe>();
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? Array.Empty<Keyframe>(); }
        /// <summary>
        /// Unity interpolates between keys using their tangents. This curve therefore agrees with
        /// Unity's only at the keys themselves and gives other values in between.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            var sorted = keys.OrderBy(k => k.time).ToArray();
            if (time <= sorted[0].time) return sorted[0].value;
            for (var i = 1; i < sorted.Length; i++)
                if (time <= sorted[i].time)
                {
                    var a = sorted[i - 1]; var b = sorted[i];
                    return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
                }
            return sorted[^1].value;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class SpriteRenderer : Behaviour
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class Collider2D : Behaviour { }
    public sealed class BoxCollider2D : Collider2D { }

    /// <summary>No sound is made: a source keeps what it plays so the host can list it.</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private bool m_Loop;
        [SerializeField] private float m_Volume = 1;
        private bool _playing, _paused;
        internal readonly List<string> OneShots = new();

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        /// <summary>
        /// Unlike Unity, a clip that does not loop never ends here, so isPlaying stays true until
        /// Stop or Pause.
        /// </summary>
        public bool isPlaying => _playing && !_paused && m_Clip;
        public void Play() { _playing = m_Clip; _paused = false; }
        public void Stop() { _playing = false; _paused = false; }
        public void Pause() => _paused = true;
        public void UnPause() => _paused = false;
        public void PlayOneShot(AudioClip clip) { if (clip) OneShots.Add(clip.name); }
        /// <summary>
        /// volumeScale is dropped, so the shot is listed at the source volume, whereas Unity plays
        /// it scaled.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => PlayOneShot(clip);
    }

    public sealed class AudioListener : Behaviour
    {
        private static float _volume = 1;
        public static float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        internal static void ResetVolume() => _volume = 1;
    }
}
