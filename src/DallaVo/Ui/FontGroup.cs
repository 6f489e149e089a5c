using System.Collections.Generic;
using UnityEngine;

namespace DallaVo.Ui
{
    /// <summary>
    /// Fonts in order of size, to pick the best one for a text size.
    /// </summary>
    public class FontGroup : ScriptableObject
    {
        public List<Font> fonts = new List<Font>();

        /// <summary>
        /// The first font at least the size, else the last one; null when there are none.
        /// </summary>
        public Font GetBestFontForSize(int size)
        {
            foreach (var font in fonts)
            {
                if (font.fontSize >= size)
                {
                    return font;
                }
            }

            return fonts.Count > 0 ? fonts[fonts.Count - 1] : null;
        }
    }
}
