/*
 * Skews the mesh of a UI image, also in edit mode. After the base Image builds its vertices,
 * OnPopulateMesh moves each one along the skew axis by an amount proportional to its position
 * across the other axis. Horizontal skewing shifts x by y, and vertical skewing shifts y by x. The
 * largest shift is the image's width or height, cached in Awake, scaled by skewAngle over the
 * 45-degree limit, and UniformSide picks how the shift is spread across the mesh.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DallaVo.Ui
{
    [ExecuteInEditMode]
    public class SkewImage : Image
    {
        [SerializeField]
        private SkewMode skewingMode = SkewMode.Horizontal;

        [SerializeField]
        private UniformSide uniformSide = UniformSide.Center;
        
        [SerializeField]
        [Range(-MaxSkewAngle, MaxSkewAngle)]
        private float skewAngle = 0;
        /// <summary>
        /// Also the bound of the inspector Range above, so in the inspector skewAngle /
        /// MaxSkewAngle stays within -1 to 1.
        /// </summary>
        private const float MaxSkewAngle = 45;

        /// <summary>
        /// Measured only in Awake, so later resizes of the RectTransform do not change the skew
        /// distance until Awake runs again.
        /// </summary>
        private Vector2 maxDimensions;

        protected override void Awake()
        {
            base.Awake();

            maxDimensions = GetMaxDimensions();
        }

        /// <summary>
        /// Gets the maximum dimensions of the image.
        ///</summary>
        /// <returns>(width, height)</returns>
        private Vector2 GetMaxDimensions()
        {
            if (type == Type.Filled)
            {
                // Temporarily set the fill amount to 1 to fetch the maximum dimensions
                float originalFillAmount = fillAmount;
                fillAmount = 1;

                Vector2 dimensions = new Vector2(rectTransform.rect.width, rectTransform.rect.height);

                // Set the fill amount back to normal
                fillAmount = originalFillAmount;

                return dimensions;
            }
            else
            {
                return new Vector2(rectTransform.rect.width, rectTransform.rect.height);
            }
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            base.OnPopulateMesh(toFill);

            // Skipping an empty mesh also means FindMinMaxX and FindMinMaxY always have a vertex 0
            // to read.
            if (toFill.currentIndexCount > 0)
            {
                switch (skewingMode)
                {
                    case SkewMode.Horizontal:
                        // Horizontal skew measures each vertex along y and shifts it along x, so
                        // the full shift is based on the cached width.
                        Skew(toFill, FindMinMaxY, skewAngle, maxDimensions.x, SkewMode.Horizontal, uniformSide);
                        break;
                    case SkewMode.Vertical:
                        Skew(toFill, FindMinMaxX, skewAngle, maxDimensions.y, SkewMode.Vertical, uniformSide);
                        break;
                }
            }
        }

        private static void Skew(VertexHelper toFill, System.Func<VertexHelper, Vector2> minMaxFunc, float skewAngle, float maxAxisDimension, SkewMode mode, UniformSide side)
        {
            var minMax = minMaxFunc(toFill);
            var axisDistance = minMax.y - minMax.x;

            var skewRatio = skewAngle / MaxSkewAngle;
            // Example: a width of 200 and a skewAngle of 22.5 give a ratio of 0.5 and a largest
            // shift of 100; a negative angle shifts the other way.
            var maxSkewDistance = maxAxisDimension * skewRatio;

            var currentVert = UIVertex.simpleVert;
            for (int i = 0; i < toFill.currentVertCount; i++)
            {
                toFill.PopulateUIVertex(ref currentVert, i);

                float currentDistance;
                switch (mode)
                {
                    case SkewMode.Horizontal:
                        currentDistance = CalculateDistance(minMax, currentVert.position.y, side);
                        break;
                    case SkewMode.Vertical:
                        currentDistance = CalculateDistance(minMax, currentVert.position.x, side);
                        break;
                    default:
                        // Only reached for a SkewMode value outside the declared members.
                        throw new System.NotImplementedException($"No such state was found: {mode}");
                }

                // With SideOne and a mesh from y -50 to 50, axisDistance is 100: the top vertex
                // gets distance 0 and no shift, while the bottom gets 100, ratio 1 and the full
                // shift of 100.
                var currentSkewRatio = currentDistance / axisDistance;
                var vertexSkew = maxSkewDistance * currentSkewRatio;

                switch (mode)
                {
                    case SkewMode.Horizontal:
                        currentVert.position.x += vertexSkew;
                        break;
                    case SkewMode.Vertical:
                        currentVert.position.y += vertexSkew;
                        break;
                    default:
                        throw new System.NotImplementedException($"No such state was found: {mode}");
                }

                toFill.SetUIVertex(currentVert, i);
            }
        }

        /// <summary>
        /// Returns a signed distance in mesh coordinates, measured from the pivot. SideOne
        /// subtracts the position from the max bound. SideTwo adds the max bound to the position,
        /// which equals the distance from the min edge when the mesh is centred on its pivot.
        /// Center adds the max bound for positive positions and the min bound otherwise, then
        /// halves the result, so for -50 to 50 the top gets 50 and the bottom -50, and they shift
        /// by half the full amount in opposite directions.
        /// </summary>
        private static float CalculateDistance(Vector2 minMax, float currentVertexAxisPosition, UniformSide side)
        {
            switch (side)
            {
                case UniformSide.SideOne:
                    return minMax.y - currentVertexAxisPosition;
                case UniformSide.Center:
                    if (currentVertexAxisPosition > 0)
                    {
                        return (minMax.y + currentVertexAxisPosition) / 2;
                    }
                    else
                    {
                        return (minMax.x + currentVertexAxisPosition) / 2;
                    }
                case UniformSide.SideTwo:
                    return minMax.y + currentVertexAxisPosition;
                default:
                    throw new System.NotImplementedException($"No such state was found: {side}");
            }
        }

        /// <summary>
        /// Seeds both extremes with vertex 0, scans every vertex and returns (lowest y, highest y).
        /// </summary>
        private Vector2 FindMinMaxY(VertexHelper toFill)
        {
            UIVertex minVertex = UIVertex.simpleVert;
            toFill.PopulateUIVertex(ref minVertex, 0);

            UIVertex maxVertex = UIVertex.simpleVert;
            toFill.PopulateUIVertex(ref maxVertex, 0);

            UIVertex currentVert = UIVertex.simpleVert;
            for (int i = 0; i < toFill.currentVertCount; i++)
            {
                toFill.PopulateUIVertex(ref currentVert, i);

                if (minVertex.position.y > currentVert.position.y)
                {
                    minVertex = currentVert;
                }

                if (maxVertex.position.y < currentVert.position.y)
                {
                    maxVertex = currentVert;
                }
            }

            return new Vector2(minVertex.position.y, maxVertex.position.y);
        }

        /// <summary>
        /// Same scan as FindMinMaxY but along x, used for vertical skewing.
        /// </summary>
        private Vector2 FindMinMaxX(VertexHelper toFill)
        {
            UIVertex minVertex = UIVertex.simpleVert;
            toFill.PopulateUIVertex(ref minVertex, 0);

            UIVertex maxVertex = UIVertex.simpleVert;
            toFill.PopulateUIVertex(ref maxVertex, 0);

            UIVertex currentVert = UIVertex.simpleVert;
            for (int i = 0; i < toFill.currentVertCount; i++)
            {
                toFill.PopulateUIVertex(ref currentVert, i);

                if (minVertex.position.x > currentVert.position.x)
                {
                    minVertex = currentVert;
                }

                if (maxVertex.position.x < currentVert.position.x)
                {
                    maxVertex = currentVert;
                }
            }

            return new Vector2(minVertex.position.x, maxVertex.position.x);
        }

        /// <summary>
        /// Horizontal shifts vertices along x according to their y; Vertical shifts them along y
        /// according to their x.
        /// </summary>
        public enum SkewMode
        {
            Horizontal,
            Vertical
        }

        public enum UniformSide
        {
            Center,
            SideOne,
            SideTwo
        }
    }
}
