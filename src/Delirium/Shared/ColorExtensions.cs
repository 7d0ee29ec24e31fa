/*
 * Returns a copy of a color with only its alpha replaced; Color is a struct, so the caller's value
 * is unchanged.
 */
using UnityEngine;

namespace Delirium.Shared
{
    public static class ColorExtensions
    {
        public static Color WithA(this Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }
    }
}
