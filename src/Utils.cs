/*
 * Static helpers for stepping angles, wrapping angles and drawing paired Gaussian random numbers.
 */
using System;
using UnityEngine;
public class Utils {
    public static float cosPIdiv4 = Mathf.Cos(Mathf.PI / 4);
    /// <summary>
    /// Steps start toward end by at most amount along the shorter arc. Example: start 350, end 10
    /// and amount 5 give a distance of 340, so end becomes 370, the gap is 20 and the result is
    /// 355.
    /// </summary>
    public static float MoveToDegrees(
        float start,
        float end,
        float amount) {
        start %= 360;
        end %= 360;
        float dist = Mathf.Abs(end - start);
        if (dist > 180) {
            if (end > start) {
                start += 360;
            } else {
                end += 360;
            }
        }
        if (amount > Mathf.Abs(end-start)) {
            amount = Mathf.Abs(end-start);
        }

        float direction = Mathf.Sign(end-start);
        float result = start+direction*amount;
        float upperBound = 360f;
        if (result >= 0 && result <= 360)
            return result;
        else
            return result % upperBound;
    }

    /// <summary>
    /// Example: 270 returns -90, and 90 returns 90.
    /// </summary>
    public static float convertTo_m180_180(float angle) {
        angle %= 360;
        return (angle > 180) ?  -360 + angle : angle;
    }

    /// <summary>
    /// Uses the polar Box-Muller method. It redraws points until they fall inside the unit circle
    /// but not at the origin, then scales both coordinates into two normal samples, each with its
    /// own mean and sigma.
    /// </summary>
    public static void RandomGaussian(float mean1, float sigma1, out float rand1, float mean2, float sigma2, out float rand2)
     {
        float x1, x2, w, y1, y2;
        
        do {
            x1 = UnityEngine.Random.Range(0, 1f);
            x2 = UnityEngine.Random.Range(0, 1f);
            y1 = 2.0f * x1 - 1.0f;
            y2 = 2.0f * x2 - 1.0f;
            w = y1 * y1 + y2 * y2;
        } while (w > 1.0f || w == 0.0f);
     
        w = Mathf.Sqrt((-2.0f * Mathf.Log(w)) / w);
        rand1 = mean1 + sigma1 * w * y1;
        rand2 = mean2 + sigma2 * w * y2;
     }
}
