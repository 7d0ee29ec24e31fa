/*
 * Audio hub for the TV screens. Initialize must run first: it adds three AudioSources for looping
 * music, one-shot effects and voice, then applies the volumes saved in PlayerPrefs. Sounds are
 * looked up by id in TvAssets, and an id with no match leaves the source stopped with no clip.
 */
using UnityEngine;

namespace Delirium.TV
{
    public sealed class TvAudio : MonoBehaviour
    {
        private AudioSource _music, _effects, _voice;
        private TvAssets _assets;

        public void Initialize(TvAssets assets)
        {
            _assets = assets;
            _music = gameObject.AddComponent<AudioSource>();
            _effects = gameObject.AddComponent<AudioSource>();
            _voice = gameObject.AddComponent<AudioSource>();
            _music.loop = true;
            RefreshVolume();
        }

        public void RefreshVolume()
        {
            // Master volume is global through AudioListener. Defaults apply when no preference is
            // stored, for example 0.8 for master and 0.6 for music.
            AudioListener.volume = PlayerPrefs.GetFloat("TV.Master", .8f);
            if (_music) _music.volume = PlayerPrefs.GetFloat("TV.Music", .6f);
            if (_effects) _effects.volume = PlayerPrefs.GetFloat("TV.Effects", .8f);
            if (_voice) _voice.volume = PlayerPrefs.GetFloat("TV.Effects", .8f);
        }

        public void Play(string id)
        {
            if (!_assets || !_effects) return;
            var clip = _assets.GetSound(id);
            // PlayOneShot lets several effects overlap on one source without replacing its clip.
            if (clip) _effects.PlayOneShot(clip);
        }

        public void Music(string id)
        {
            _music.Stop();
            _music.clip = _assets.GetSound(id);
            if (_music.clip) _music.Play();
        }

        public void Voice(string id)
        {
            _voice.Stop();
            _voice.clip = _assets.GetSound(id);
            if (_voice.clip) _voice.Play();
        }

        public void StopVoice()
        {
            if (_voice) _voice.Stop();
        }
        
        public void PauseVoice()
        {
            if (_voice) _voice.Pause();
        }

        public void ResumeVoice()
        {
            if (_voice && _voice.clip) _voice.UnPause();
        }
    }
}
