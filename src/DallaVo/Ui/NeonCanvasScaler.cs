/*
 * Canvas scaler that, when adjustScaleFromPhysicalScreenSize is set, multiplies the usual
 * resolution-based scale factor by a multiplier read from a curve indexed by the device's physical
 * screen size in inches. Subclasses supply default ScaleValues and a reference resolution. On
 * Awake these can build the curve, force ScaleWithScreenSize mode and set the reference
 * resolution. HandleScaleWithScreenSize then computes the factor from the screen size, the match
 * mode and the curve, and otherwise defers to CanvasScaler's own handling.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DallaVo.Ui
{
    public abstract class NeonCanvasScaler : CanvasScaler
    {
        /// <summary>
        /// Keyframe data for the size curve: screen sizes in inches paired with the scale
        /// multiplier at each end, while the reference size always maps to a multiplier of 1.
        /// </summary>
        public class ScaleValues
        {
            public float minScreenSize;
            public float scaleMultiplierForMinScreenSize;

            public float maxScreenSize;
            public float scaleMultiplierForMaxScreenSize;

            public float referenceScreenSize;

            public ScaleValues(
                float minScreenSizeInInches,
                float setScaleMultiplierForMinScreenSize,

                float maxScreenSizeInInches,
                float setScaleMultiplierForMaxScreenSize,

                float referenceScreenSizeInInches)
            {
                this.minScreenSize = minScreenSizeInInches;
                this.scaleMultiplierForMinScreenSize = setScaleMultiplierForMinScreenSize;

                this.maxScreenSize = maxScreenSizeInInches;
                this.scaleMultiplierForMaxScreenSize = setScaleMultiplierForMaxScreenSize;

                this.referenceScreenSize = referenceScreenSizeInInches;
            }
        }

        private const float kLogBase = 2;

        public bool adjustScaleFromPhysicalScreenSize = true;

        /// <summary>
        /// Null unless it is assigned in the inspector or built by SetDefaultScaleValues, yet
        /// HandleScaleWithScreenSize evaluates it whenever the physical-size adjustment is on.
        /// </summary>
        [SerializeField]
        private AnimationCurve scaleScreenSizeCurve = null;
        public abstract ScaleValues DefaultScaleValues { get; }
        public abstract Vector2 DefaultReferenceResolution { get; }

        public bool setupWithDefaultValuesOnAwake = true;

        public Vector2 ScreenResolution
        {
            get
            {
                return DallaVo.Helper.ScreenSizeHelper.ScreenResolution;
            }

        }

        public float PhysicalScreenSizeInInches
        {
            get
            {
                return DallaVo.Helper.ScreenSizeHelper.PhysicalScreenSizeInInches;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // When this is off, the serialized curve, scale mode and reference resolution are kept
            // as they were set.
            if (setupWithDefaultValuesOnAwake)
            {
                SetDefaultScaleValues();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void HandleScaleWithScreenSize()
        {
            if (adjustScaleFromPhysicalScreenSize)
            {
                float resolutionScaleFactor = 0;
                Vector2 screenSize = new Vector2(Screen.width, Screen.height);

                switch (m_ScreenMatchMode)
                {
                    case ScreenMatchMode.MatchWidthOrHeight:
                        {
                            // We take the log of the relative width and height before taking the average.
                            // Then we transform it back in the original space.
                            // the reason to transform in and out of logarithmic space is to have better behavior.
                            // If one axis has twice resolution and the other has half, it should even out if widthOrHeight value is at 0.5.
                            // In normal space the average would be (0.5 + 2) / 2 = 1.25
                            // In logarithmic space the average is (-1 + 1) / 2 = 0
                            float logWidth = Mathf.Log(screenSize.x / m_ReferenceResolution.x, kLogBase);
                            float logHeight = Mathf.Log(screenSize.y / m_ReferenceResolution.y, kLogBase);
                            float logWeightedAverage = Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight);
                            // Example: a 1920x1080 reference on a 1280x720 screen gives log2(2/3)
                            // on both axes, so any match value yields 0.667.
                            resolutionScaleFactor = Mathf.Pow(kLogBase, logWeightedAverage);
                            break;
                        }
                    case ScreenMatchMode.Expand:
                        {
                            // Expand takes the smaller ratio so the whole reference area fits: a
                            // 1920x1080 reference on a 1080x1920 screen gives min(0.5625, 1.78) =
                            // 0.5625.
                            resolutionScaleFactor = Mathf.Min(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y);
                            break;
                        }
                    case ScreenMatchMode.Shrink:
                        {
                            // Shrink takes the larger ratio, so the same example gives 1.78 and
                            // the reference area overflows one axis.
                            resolutionScaleFactor = Mathf.Max(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y);
                            break;
                        }
                }

                float inches = PhysicalScreenSizeInInches;
                // The curve's value at this size scales the resolution factor; for example, 0.667
                // times a multiplier of 1.2 gives 0.8.
                float screenSizeMultiplier = scaleScreenSizeCurve.Evaluate(inches);

                base.SetScaleFactor(screenSizeMultiplier * resolutionScaleFactor);
                base.SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
            }
            else
            {
                base.HandleScaleWithScreenSize();
            }
        }

        /// <summary>
        /// Builds a three-key curve from the subclass defaults. For example, keys of 4 in at 0.8, a
        /// 6 in reference at 1 and 10 in at 1.4 leave a 6 in screen at the plain resolution scale.
        /// </summary>
        private AnimationCurve GetScaleCurveFromDefaultValues()
        {
            ScaleValues values = DefaultScaleValues;

            Keyframe minScreenFrame = new Keyframe(values.minScreenSize, values.scaleMultiplierForMinScreenSize);
            Keyframe refFrame = new Keyframe(values.referenceScreenSize, 1);
            Keyframe maxScreenFrame = new Keyframe(values.maxScreenSize, values.scaleMultiplierForMaxScreenSize);

            Keyframe[] keyFrames = new Keyframe[]{
                minScreenFrame, refFrame, maxScreenFrame
            };

            return new AnimationCurve(keyFrames);
        }

        private void SetDefaultScaleValues()
        {
            // Forces the mode whose handler is overridden above, so the curve takes part in
            // scaling.
            uiScaleMode = ScaleMode.ScaleWithScreenSize;

            scaleScreenSizeCurve = GetScaleCurveFromDefaultValues();
            referenceResolution = DefaultReferenceResolution;
        }
    }
}
