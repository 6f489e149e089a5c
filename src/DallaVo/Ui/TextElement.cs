using System;
using UnityEngine;
using UnityEngine.UI;

namespace DallaVo.Ui
{
    /// <summary>
    /// Text that chooses a font from a font group and a size that fits its rectangle, while layout
    /// still measures the inspector font and size.
    /// </summary>
    public class TextElement : Text, IDebugLogType
    {
        // Data
        [SerializeField]
        private FontGroup bestFitFontGroup;

        private TextGenerator cachedTextGeneratorForBestFit;

        // Cache initial font and font size
        private Font initialFont;
        private int initialFontSize;

        private void UpdateInitialFont()
        {
            initialFont = font;
            initialFontSize = fontSize;

            if (bestFitFontGroup != null)
                RefreshBestFit(text);
        }
        
        /// <summary>
        /// Returns false on the first call, which only captures the initial font, so callers skip a
        /// second best-fit refresh that same time.
        /// </summary>
        private bool EnsureInitialised()
        {
            if (initialFont == null)
            {
                UpdateInitialFont();
                return false;
            }

            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Initialise when we're enabled
            EnsureInitialised();
        }

        protected override void OnDisable()
        {
            // Cleanup when disabled
            cachedTextGeneratorForBestFit = null;

            base.OnDisable();
        }

        /// <summary>
        /// Sets the component's own font and size as a side effect, so every fit test changes the
        /// live text settings.
        /// </summary>
        private TextGenerationSettings GetGenerationSettings(Font font, int fontSize, Vector2 extents)
        {
            // Set the current font and font size
            this.font = font;
            this.fontSize = fontSize;

            // Get the generation settings
            return GetGenerationSettings(extents);
        }

        /// <summary>
        /// Integer truncation means sizes within one pixel of the extents count as equal.
        /// </summary>
        private int CompareTo(Vector2 extents, Vector2 actualSize)
        {
            var diff = actualSize - extents;

            var dw = (int)diff.x;
            var dh = (int)diff.y;

            // Check if we're exactly the same
            if (dw == 0 && dh == 0)
            {
                return 0;
            }

            // Check if we're bigger
            if (diff.x > 0 || diff.y > 0)
            {
                return 1;
            }

            // We're smaller either on width or height
            return -1;
        }

        /// <summary>
        /// Fits only when every character is visible; the method never returns 0, so the binary
        /// search always runs until min passes max.
        /// </summary>
        private int CompareFontToExtents(TextGenerator generator, Font font, int fontSize, string newText, Vector2 extents) // 1 = too big, -1 = fits
        {
            // Get the generation settings
            var settings = GetGenerationSettings(font, fontSize, extents);

            // Attempt to populate the text
            if (generator.Populate(newText, settings))
            {
                // Compare character counts
                var visibleCount = generator.characterCountVisible;
                var actualCount = newText.Length;

                // If all characters are visible, the text fits
                if (visibleCount == actualCount)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                // We're too big
                return 1;
            }
        }

        private int FindLargestFontSizeFittingBounds(TextGenerator generator, Font font, int minFontSize, int maxFontSize, string newText, Vector2 extents)
        {
            // Binary search over the range from resizeTextMinSize to resizeTextMaxSize. With min
            // 10 and max 20, sizes up to 14 fitting tries 15, then 12, 13, 14 and returns 14.
            while (minFontSize <= maxFontSize)
            {
                // Calculate the average font size
                var averageFontSize = (minFontSize + maxFontSize) / 2;

                // Check if it fits
                var compareValue = CompareFontToExtents(generator, font, averageFontSize, newText, extents);
                if (compareValue == 0) // Perfect
                {
                    return averageFontSize;
                }
                else if (compareValue > 0) // Too big
                {
                    maxFontSize = averageFontSize - 1;
                }
                else // Too small
                {
                    minFontSize = averageFontSize + 1;
                }
            }

            // Back down 1 step because the way this works is annoying
            return minFontSize - 1;
        }

        /// <summary>
        /// Fonts are tried in list order and the first that does not fit at its own size is chosen;
        /// if every font fits, the last one is used. An empty list gives null.
        /// </summary>
        private Font FindBestFont(TextGenerator generator, string newText, Vector2 extents)
        {
            var fontList = bestFitFontGroup.fonts;
            Font lastBestFont = null;

            foreach (Font font in fontList)
            {
                if (CompareFontToExtents(generator, font, font.fontSize, newText, extents) < 0) // Too small
                {
                    lastBestFont = font;
                }
                else // Too big
                {
                    return font;
                }
            }

            return lastBestFont;
        }

        private void RefreshBestFit(TextGenerator generator, string newText)
        {
            var bounds = GetPixelAdjustedRect();
            var size = bounds.size;

            // With no layout size yet, only the font is picked, from the current size.
            if (size.x <= 0 || size.y <= 0)
            {
                // Make sure we're using the right font
                font = bestFitFontGroup.GetBestFontForSize(fontSize);
            }
            else
            {
                // Keep initial settings
                var initialFont = font;
                var initialFontSize = fontSize;

                // Calculate the best font
                var bestFont = FindBestFont(generator, newText, size);

                // Calculate the largest font size fitting bounds
                var bestFontSize = FindLargestFontSizeFittingBounds(generator, bestFont, resizeTextMinSize, resizeTextMaxSize, newText, size);

                // Check if our height is sufficient enough
                if (bestFontSize > 0) // Is big enough!
                {
                    // Calculate the text generation settings
                    var bestGenSettings = GetGenerationSettings(bestFont, bestFontSize, size);

                    // Populate the mesh
                    generator.PopulateWithErrors(newText, bestGenSettings, gameObject);
                }
                else
                {
                    // Fall back to the initial font size
                    font = bestFitFontGroup.GetBestFontForSize(initialFontSize);
                    fontSize = initialFontSize;
                }
            }
                
            // Set the graphic to dirty
            SetAllDirty();
        }

        private void RefreshBestFit(string newText)
        {
            if (cachedTextGeneratorForBestFit == null)
            {
                cachedTextGeneratorForBestFit = new TextGenerator(newText.Length);
            }

            RefreshBestFit(cachedTextGeneratorForBestFit, newText);
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            base.OnPopulateMesh(toFill);
        }

        // Element actions and events that notify
        public override string text
        {
            get => base.text;
            set
            {
                // Best fit runs on the new value before the base setter stores it, so the fit is
                // measured on the incoming string.
                if (!base.text.Equals(value))
                {
                    if (EnsureInitialised() && bestFitFontGroup != null)
                        RefreshBestFit(value ?? string.Empty);

                    base.text = value;
                }
            }
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();

            if (isActiveAndEnabled && EnsureInitialised() && bestFitFontGroup != null)
                RefreshBestFit(text);
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();

            if (isActiveAndEnabled && EnsureInitialised() && bestFitFontGroup != null)
                RefreshBestFit(text);
        }

        protected override void OnCanvasHierarchyChanged()
        {
            base.OnCanvasHierarchyChanged();

            if (isActiveAndEnabled && EnsureInitialised() && bestFitFontGroup != null)
                RefreshBestFit(text);
        }

        // Property overrides that use the initial font and font size which are set in OnEnable()
        public override float preferredWidth
        {
            // Layout measures with the inspector font and size, so shrinking for best fit never
            // feeds back into the element's preferred size.
            get
            {
                // Override font and font size before getting the preferred width
                var fontCache = font;
                var fontSizeCache = fontSize;

                font = initialFont;
                fontSize = initialFontSize;
                var ret = base.preferredWidth;

                font = fontCache;
                fontSize = fontSizeCache;

                return ret;
            }
        }

        public override float preferredHeight
        {
            get
            {
                // Override font and font size before getting the preferred height
                var fontCache = font;
                var fontSizeCache = fontSize;

                font = initialFont;
                fontSize = initialFontSize;
                var ret = base.preferredHeight;

                font = fontCache;
                fontSize = fontSizeCache;

                return ret;
            }
        }
    }
}
