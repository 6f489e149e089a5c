using UnityEngine;

namespace DallaVo.Ui
{
    /// <summary>
    /// Helpers for screen rectangles.
    /// </summary>
    public static class RectHelper
    {
        /// <summary>
        /// Lerps the min and max corners.
        /// </summary>
        public static Rect Lerp(Rect a, Rect b, float t)
        {
            var min = Vector2.Lerp(a.min, b.min, t);
            var max = Vector2.Lerp(a.max, b.max, t);
            return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
        }

        /// <summary>
        /// The rectangle moved by the offset's x and y.
        /// </summary>
        public static Rect Offset(this Rect rect, Vector3 offset)
        {
            return new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height);
        }
    }
}
