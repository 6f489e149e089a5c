/*
 * Draws a UI image with a two-colour gradient material. Every instance clones one shared material
 * loaded from Resources. The clone receives the image's rectangle whenever the geometry updates
 * and both tints whenever the material updates, and OnDestroy releases it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DallaVo.Ui
{
    public class GradientImage : Image
    {
        [SerializeField]
        private Color primaryTint = Color.white;
        [SerializeField]
        private Color secondaryTint = Color.white;

        /// <summary>
        /// Loaded once for all instances; each image clones it so one image's rectangle and colours
        /// do not overwrite another's.
        /// </summary>
        private static Material cachedDefaultMaterial;
        public override Material defaultMaterial
        {
            get
            {
                // Find material
                if (cachedDefaultMaterial == null)
                    cachedDefaultMaterial = Resources.Load<Material>("material_ui_defaultgradient");

                // Clone the material
                if (clonedMaterial == null)
                    clonedMaterial = Instantiate(cachedDefaultMaterial);

                return clonedMaterial;
            }
        }

        private Material clonedMaterial;

        private Vector4 Rectangle
        {
            get
            {
                Rect rect = GetPixelAdjustedRect();
                // Packed as (x, y, width, height), with the pixel-adjusted rect shifted by the
                // anchored position.
                return new Vector4(rect.x + rectTransform.anchoredPosition.x, rect.y + rectTransform.anchoredPosition.y, rect.width, rect.height);
            }
        }

        protected override void UpdateGeometry()
        {
            base.UpdateGeometry();
            
            // Reading defaultMaterial creates the clone on first use.
            defaultMaterial.SetVector("_Rectangle", Rectangle);
        }

        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();
            
            defaultMaterial.SetColor("_Color", primaryTint);
            defaultMaterial.SetColor("_SecondaryColor", secondaryTint);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The clone belongs to this image alone
            if (clonedMaterial != null)
                Destroy(clonedMaterial);
        }
    }
}
