/*
 * Returns a copy of a colour with only its alpha replaced.
 */
using UnityEngine;

public static class ColorExtensions {
    public static Color ColorWithAlpha(this Color color, float alpha) {
        color.a = alpha;
        return color;
    }
}
