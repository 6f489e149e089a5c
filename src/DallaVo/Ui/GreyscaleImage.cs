/*
 * Image whose default material is a greyscale UI material loaded from Resources on first access
 * and cached statically for all instances; a failed load stays null and is retried.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DallaVo.Ui
{
    public class GreyscaleImage : Image
    {
        private static Material cachedDefaultMaterial;

        public override Material defaultMaterial
        {
            get
            {
                if (cachedDefaultMaterial == null)
                {
                    cachedDefaultMaterial = Resources.Load<Material>("material_ui_defaultgreyscale");
                }

                return cachedDefaultMaterial;
            }
        }
    }
}
