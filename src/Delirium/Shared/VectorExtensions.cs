/*
 * Converts between Unity and System.Numerics 2D vectors and returns copies of vectors with one
 * component replaced; the source structs are not modified.
 */
using UnityEngine;

namespace Delirium.Shared
{
    public static class VectorExtensions
    {
        public static Vector2 ToUnity(this System.Numerics.Vector2 vec)
        {
            return new Vector2(vec.X, vec.Y);
        }
        
        public static System.Numerics.Vector2 ToNumerics(this Vector2 vec)
        {
            return new System.Numerics.Vector2(vec.x, vec.y);
        }

        /// <summary>
        /// The Vector2 overloads return a Vector3 through Unity's implicit conversion, so z in the
        /// result is 0; for example, (1,2).WithX(5) gives (5,2,0).
        /// </summary>
        public static Vector3 WithX(this Vector2 source, float x) {
            source.x = x;
            return source;
        }

        public static Vector3 WithY(this Vector2 source, float y) {
            source.y = y;
            return source;
        }

        public static Vector3 WithX(this Vector3 source, float x) {
            source.x = x;
            return source;
        }

        public static Vector3 WithY(this Vector3 source, float y)
        {
            source.y = y;
            return source;
        }
        
        public static Vector3 WithZ(this Vector3 source, float z)
        {
            source.z = z;
            return source;
        }
    }
}
