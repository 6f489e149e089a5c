/*
 * Evaluates a cubic Hermite segment from p0 to p1 with tangents m0 and m1, and blends those
 * tangents linearly by t.
 */
using UnityEngine;

namespace DallaVo.Maths {
    public static class SplineHelper {
        public static class Hermite {
            public static Vector3 CalculateValue(Vector3 p0, Vector3 m0, Vector3 p1, Vector3 m1, float t) {
                float t2 = t*t;
                float t3 = t*t*t;

                // Hermite basis weights: at t=0 only h00 is 1, giving p0; at t=1 only h01 is 1,
                // giving p1.
                float h00 = 2*t3 - 3*t2 + 1;
                float h10 = t3 - 2*t2 + t;
                float h01 = -2*t3 + 3*t2;
                float h11 = t3 - t2;

                return (p0*h00) + (m0*h10) + (p1*h01) + (m1*h11);
            }

            public static Vector3 CalculateGradient (Vector3 p0, Vector3 m0, Vector3 p1, Vector3 m1, float t) {
                return Vector3.Lerp (m0, m1, t);
            }
        }
    }
}
