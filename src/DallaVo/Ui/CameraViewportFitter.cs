/*
 * Fits a camera's viewport to the screen area of a UI RectTransform. Each frame the rect's four
 * world corners are projected through the canvas camera and divided by the screen size into 0-to-1
 * viewport units, and their bounding box becomes the target camera's rect. Start disables the
 * component when any reference is missing, so Update never runs without them.
 */
using UnityEngine;

namespace DallaVo.Ui
{
    [RequireComponent(typeof(Camera))]
    public class CameraViewportFitter : MonoBehaviour
    {
        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private Canvas canvas;
        [SerializeField]
        private Camera targetCamera;
        
        protected virtual void Start()
        {
            if (rectTransform != null && targetCamera != null && canvas != null)
            {
                Refresh();
            }
            else
            {
                enabled = false;
            }
        }

        protected virtual void Update()
        {
            Refresh();
        }

        protected void Refresh()
        {
            var cam = canvas.worldCamera;

            var corners = new Vector3[4];
            // Starting with xMin and yMin at 1 and xMax and yMax at 0 means the first corner
            // replaces every bound, so the result is just the corners' minimum and maximum.
            var rect = new Rect(1, 1, -1, -1);
            
            rectTransform.GetWorldCorners(corners);
            targetCamera.rect = rect;
            foreach (var corner in corners)
            {
                var screenPoint = RectTransformUtility.WorldToScreenPoint(cam, corner);
                var relativeScreenPoint = new Vector2(screenPoint.x / Screen.width, screenPoint.y / Screen.height);

                rect.xMin = Mathf.Min(rect.xMin, relativeScreenPoint.x);
                rect.xMax = Mathf.Max(rect.xMax, relativeScreenPoint.x);

                rect.yMin = Mathf.Min(rect.yMin, relativeScreenPoint.y);
                rect.yMax = Mathf.Max(rect.yMax, relativeScreenPoint.y);
            }
            targetCamera.rect = rect;
        }
    }
}
