/*
 * Finds a descendant by name and changes one coordinate of a world or anchored position. Positions
 * are struct properties, so each setter reads a copy, edits one field and assigns the whole vector
 * back.
 */
using System.Linq;
using UnityEngine;

namespace Delirium.Shared
{
    public static class TransformExtensions
    {
        public static GameObject FindChild(this Transform parent, string name)
        {
            // The search includes inactive objects and the parent itself, and returns the first
            // match in hierarchy order, or null when no object matches.
            return parent.GetComponentsInChildren<Transform>(true)
                         .Where(transform => transform.name == name)
                         .Select(transform => transform.gameObject)
                         .FirstOrDefault();
        }
        
        public static void SetPositionX(this Transform transform, float x) {
            var position = transform.position;
            position.x = x;
            transform.position = position;
        }
        
        public static void SetPositionY(this Transform transform, float y) {
            var position = transform.position;
            position.y = y;
            transform.position = position;
        }
        
        public static void SetPositionZ(this Transform transform, float z) {
            var position = transform.position;
            position.z = z;
            transform.position = position;
        }
        
        /// <summary>
        /// anchoredPosition is measured relative to the RectTransform's anchors, not in world
        /// space.
        /// </summary>
        public static void SetAnchoredPositionX(this RectTransform transform, float x) {
            var position = transform.anchoredPosition;
            position.x = x;
            transform.anchoredPosition = position;
        }
        
        public static void SetAnchoredPositionY(this RectTransform transform, float y) {
            var position = transform.anchoredPosition;
            position.y = y;
            transform.anchoredPosition = position;
        }
    }
}
