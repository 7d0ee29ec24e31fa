/*
 * Inspector-filled table that maps phase ids to location prefabs. GetPrefab returns the first
 * entry whose id matches exactly, or null when there is none.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Locations
{
    public class LocationSettings : MonoBehaviour
    {
        [SerializeField] private List<LocationEntry> _locations;

        public GameObject GetPrefab(string phaseId)
        {
            foreach (var e in _locations)
                if (e.Id == phaseId) return e.Prefab;
            return null;
        }

        [System.Serializable]
        public class LocationEntry
        {
            [SerializeField] private string _id;
            [SerializeField] private GameObject _prefab;

            public string Id => _id;
            public GameObject Prefab => _prefab;
        }
    }
}
