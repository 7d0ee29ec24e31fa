/*
 * Designer-editable asset bundle holding the TV font, the noise shader, id-keyed pictures and
 * sounds, the rules, and the maze size and edge data. Get and GetSound scan their arrays linearly
 * and return the first entry whose Id matches, or null when none does, so a duplicate id resolves
 * to its earliest entry.
 */
using System;
using UnityEngine;
using Delirium.Models.TV;

namespace Delirium.TV
{
    [CreateAssetMenu(menuName = "TV.exe/Existing resources")]
    public sealed class TvAssets : ScriptableObject
    {
        public Font Font;
        public Shader NoiseShader;
        public Picture[] Pictures = Array.Empty<Picture>();
        public SoundEvent[] Sounds = Array.Empty<SoundEvent>();
        public TvRules Rules = new();
        public int MazeWidth = 23;
        public int MazeHeight = 17;
        public int[] MazeEdges = Array.Empty<int>();

        public Texture2D Get(string id)
        {
            foreach (var picture in Pictures) if (picture.Id == id) return picture.Texture;
            return null;
        }

        public AudioClip GetSound(string id)
        {
            foreach (var sound in Sounds) if (sound.Id == id) return sound.Clip;
            return null;
        }

        [Serializable]
        public struct Picture { public string Id; public Texture2D Texture; }
        [Serializable]
        public struct SoundEvent { public string Id; public AudioClip Clip; }
    }
}
