/*
 * Growable pool of MonoBehaviour items under one root transform. It adopts matching components
 * already under the root, including inactive ones, and initializes each with the GameManager.
 * Indexing and Prepare create missing items from the prefab on demand; Prepare(n) activates the
 * first n items and deactivates the rest.
 */
using System.Collections.Generic;
using System.Linq;
using Delirium.Core;
using UnityEngine;

namespace Delirium.Utilities
{
    public class BehaviourPool<T> where T : BehaviourPoolItem
    {
        private readonly GameManager _gameManager;
        private readonly T _prefab;
        private readonly Transform _root;
        private readonly List<T> _items;

        public BehaviourPool(GameManager gameManager, T prefab, Transform root)
        {
            _gameManager = gameManager;
            _prefab = prefab;
            _root = root;
            _items = root.GetComponentsInChildren<T>(true).ToList();

            foreach (var item in _items)
            {
                InitItem(item);
            }
        }

        public int Count => _items.Count;

        public void Dispose()
        {
            foreach (var item in _items)
            {
                item.Dispose();
            }

            _items.Clear();
        }

        public T this[int index] => GetOrCreate(index);

        public void Prepare(int count)
        {
            for (var i = 0; i < count; i++)
            {
                GetOrCreate(i).gameObject.SetActive(true);
            }

            for (var i = count; i < _items.Count; i++)
            {
                GetOrCreate(i).gameObject.SetActive(false);
            }
        }

        public int GetActiveCount()
        {
            int result = 0;
            foreach (var item in _items)
            {
                // Counts by activeSelf, so an item switched on under an inactive parent still
                // counts as active.
                if (!item.gameObject.activeSelf) continue;
                result++;
            }

            return result;
        }

        private T GetOrCreate(int index)
        {
            if (index < _items.Count) return _items[index];
            // Recursing on the previous index fills any gap first. For example, asking for index 5
            // with 3 items creates items 3 and 4 before 5, which keeps the list contiguous.
            if (index > _items.Count) GetOrCreate(index - 1);
            var item = Object.Instantiate(_prefab, _root);
            InitItem(item);
            _items.Add(item);

            return item;
        }

        private void InitItem(T item) => item.Initialize(_gameManager);
    }
}
