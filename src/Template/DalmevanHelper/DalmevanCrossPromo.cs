/*
 * Creates its own copy of a promo canvas in Start. Every frame it then moves that copy's first
 * child so the child's pivot lands on the same screen point as the tracked RectTransform's pivot
 * in the host canvas.
 */
using UnityEngine;
using DallaVo.Ui;

namespace Template.DalmevanHelper
{
    public class DalmevanCrossPromo : MonoBehaviour
    {
        [SerializeField] private Canvas canvas;
        [SerializeField] private RectTransform rectTransform;

        [SerializeField] private Canvas canvasCrossPromoPrefab;
        
        private Canvas canvasCrossPromo;
        private RectTransform dalmevanCrossPromo;

        protected virtual void Start()
        {
            canvasCrossPromo = Instantiate(canvasCrossPromoPrefab);
            // The cast requires the prefab's first child to be a RectTransform. That child is the
            // element Update repositions.
            dalmevanCrossPromo = (RectTransform) canvasCrossPromo.transform.GetChild(0);
        }

        /// <summary>
        /// Only works after Start has run, because the instantiated canvas is created there.
        /// </summary>
        public void Show(bool show = true)
        {
            canvasCrossPromo.gameObject.SetActive(show);
        }
        
        protected virtual void Update()
        {
            var pivot = rectTransform.pivot;
            var screenPosition = rectTransform.GetScreenPosition(canvas, pivot);
            dalmevanCrossPromo.SetScreenPosition(canvasCrossPromo, screenPosition, pivot);
        }
    }
}
