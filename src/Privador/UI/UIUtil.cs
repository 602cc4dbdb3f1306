/*
 * Helpers that reset a RectTransform's local scale to one or set its pivot and anchor range
 * together.
 */
using UnityEngine;

namespace Privador.UI {
    public static class UIUtil
    {
        public static void SetDefaultScale(RectTransform rectTransform)
        {
            rectTransform.localScale = Vector3.one;
        }

        public static void SetPivotAndAnhors(RectTransform rectTransform, Vector2 pivot, Vector2 anchorMin, Vector2 anchorMax)
        {
            rectTransform.pivot = pivot;
            // Offsets are left unchanged, so the rect may resize.
            rectTransform.anchorMin = anchorMin;
            rectTransform.anchorMax = anchorMax;
        }
    }
}
