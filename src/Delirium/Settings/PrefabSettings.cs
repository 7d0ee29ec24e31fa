/*
 * Serializable base that pairs a string id with a component prefab, both set in the inspector.
 */
using System;
using UnityEngine;

namespace Delirium.Settings
{
    [Serializable]
    public abstract class PrefabSettings<T> where T : Component
    {
        [SerializeField] private string _id;
        [SerializeField] private T _prefab;
        
        public string Id => _id;
        public T Prefab => _prefab;
    }
}
