using UnityEngine;

namespace DallaVo.Ui
{
    /// <summary>
    /// Reads and sets a rect transform's rectangle in screen space, through its canvas's camera.
    /// </summary>
    public static class RectTransformHelper
    {
        public static Rect GetScreenRectangle(this RectTransform rectTransform, Canvas canvas)
        {
            var corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);

            // Corner 0 is the bottom left, corner 2 the top right.
            var min = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, corners[0]);
            var max = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, corners[2]);
            return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
        }

        /// <summary>
        /// Sets size and position through the parent's local space, so the anchors are respected.
        /// </summary>
        public static void SetScreenRectangle(this RectTransform rectTransform, Canvas canvas, Rect screenRectangle)
        {
            var parent = (RectTransform) rectTransform.parent;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenRectangle.min, canvas.worldCamera, out var localMin);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenRectangle.max, canvas.worldCamera, out var localMax);

            var wantedSize = localMax - localMin;
            rectTransform.sizeDelta += wantedSize - rectTransform.rect.size;
            rectTransform.localPosition = localMin + Vector2.Scale(rectTransform.pivot, wantedSize);
        }

        /// <summary>
        /// The screen point at the normalised position pivot of the screen rectangle.
        /// </summary>
        public static Vector2 GetScreenPosition(this RectTransform rectTransform, Canvas canvas, Vector2 pivot)
        {
            var screenRectangle = rectTransform.GetScreenRectangle(canvas);
            return screenRectangle.min + Vector2.Scale(pivot, screenRectangle.size);
        }

        /// <summary>
        /// Moves it so that its normalised position pivot lies at the screen position.
        /// </summary>
        public static void SetScreenPosition(this RectTransform rectTransform, Canvas canvas, Vector2 screenPosition, Vector2 pivot)
        {
            var screenRectangle = rectTransform.GetScreenRectangle(canvas);
            screenRectangle.position += screenPosition - rectTransform.GetScreenPosition(canvas, pivot);
            rectTransform.SetScreenRectangle(canvas, screenRectangle);
        }
    }
}
