/*
 * GetOrAddComponent returns a T already on the GameObject or adds one. Instantiate clones the
 * object under the given parent and reads T from the clone's root only, so it yields null when T
 * sits only on a child.
 */
using UnityEngine;

namespace Delirium.Shared
{
    public static class ObjectExtensions
    {
        public static T GetOrAddComponent<T>(this GameObject self) where T : Component
        {
            if (!self.TryGetComponent(out T component))
            {
                component = self.AddComponent<T>();
            }

            return component;
        }
        
        public static T Instantiate<T>(this GameObject self, Transform parent)
        {
            return Object.Instantiate(self, parent).GetComponent<T>();
        }
    }
}
