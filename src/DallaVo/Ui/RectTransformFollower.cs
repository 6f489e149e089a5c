using UnityEngine;

namespace DallaVo.Ui
{
    /// <summary>
    /// Eases a rect transform's screen rectangle toward another transform, or toward the public
    /// rectangle when no follow target is set.
    /// </summary>
    public class RectTransformFollower : MonoBehaviour
    {
        [SerializeField]
        private Canvas canvas;
        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private RectTransform followTransform;
        [SerializeField]
        private float smoothing = 0.01f;
        [SerializeField]
        private float displacement = 0;

        public Rect rectangle;
        private Rect sourceRectangle;
        private Rect destinationRectangle;
        
        protected virtual void Update()
        {
            var origin = rectTransform.GetScreenRectangle(canvas);
            var target = followTransform == null ? rectangle : followTransform.GetScreenRectangle(canvas);

            // Calculate the displacement vector
            var posDif = target.center - origin.center;
            // The perpendicular gives a sideways push that grows with distance, which bends the
            // path when displacement is not zero.
            var sidewaysPush = new Vector2(-posDif.y, posDif.x) * displacement;
            
            // Make sure the framerate scales
            float originalToTargetLerp = (1 - Mathf.Pow(smoothing, Time.deltaTime));
            
            // Add the displacement to the center
            origin.center += sidewaysPush * originalToTargetLerp;
            
            var lerpedRectangle = RectHelper.Lerp(origin, target, originalToTargetLerp);
            
            rectTransform.SetScreenRectangle(canvas, lerpedRectangle);
        }
    }
}
