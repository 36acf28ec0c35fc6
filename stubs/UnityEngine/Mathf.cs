// Stand-in for the Unity engine (the host, not rebuilt): the float maths the scripts call.
using System;

namespace UnityEngine {
    public static class Mathf {

        public const float PI = MathF.PI;

        public const float Rad2Deg = 180f / MathF.PI;

        public static float Max(float a, float b) {
            return MathF.Max(a, b);
        }

        public static float Min(float a, float b) {
            return MathF.Min(a, b);
        }

        public static float Sin(float f) {
            return MathF.Sin(f);
        }

        public static float Atan2(float y, float x) {
            return MathF.Atan2(y, x);
        }
    }
}
