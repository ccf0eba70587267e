/*
 * Eases a 0-to-1 progress value along a cubic curve that starts and ends slowly; t = 0.5 gives
 * 0.5.
 */
using System;

namespace Bradezo
{
    public class Math
    {

        public static float LerpCubic(float t)
        {
            if (t < 0.5f)
            {
                return 4 * t * t * t;
            }

            t--;
            return 4 * t * t * t + 1;
        }

    }
}
