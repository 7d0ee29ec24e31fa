/*
 * Holds the inspector-edited list of frame entries, each pairing a frame type name with an
 * optional prefab, which FrameModule.Initialize reads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Delirium.Frames
{
    public class FramesSettings : MonoBehaviour
    {
        [System.Serializable]
        public class FrameInfo
        {
            [SerializeField]
            private GameObject _framePrefab;
            [SerializeField]
            private string _type;

            /// <summary>
            /// May be left empty; the frame module then loads the prefab from Resources by type
            /// name.
            /// </summary>
            public GameObject Prefab => _framePrefab;
            public string Type => _type;
        }

        [SerializeField]
        private List<FrameInfo> _frames;

        public IReadOnlyList<FrameInfo> Frames => _frames;
    }
}
