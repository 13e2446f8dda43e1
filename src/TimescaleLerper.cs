using UnityEngine;
using System.Collections;

/// <summary>
/// Singleton that slowly changes the timescale, used to create circumstances
/// for effects such as slow motion, normal speed  
/// </summary>
internal sealed class TimescaleLerper : MonoBehaviour
{
    static private TimescaleLerper instance;

    /// <summary>
    /// Singleton accessor
    /// </summary>
    internal static TimescaleLerper Instance
    {
        get
        {
            if (instance != null)
            {
                return instance;
            }

            instance = FindObjectOfType(typeof(TimescaleLerper)) as TimescaleLerper;

            if (instance != null)
            {
                return instance;
            }

            GameObject instanceGameObject = new GameObject("TimescaleLerper");
            instance = instanceGameObject.AddComponent<TimescaleLerper>();
            return instance;
        }
    }

    /// <summary>
    /// Automatically lerps from start to end in duration and sets to endValue in case missed
    /// </summary>
    /// <param name="start">Starting timescale</param>
    /// <param name="end">Timescale target</param>
    /// <param name="duration">Time it takes to lerp</param>
    internal IEnumerator Lerp(float start, float end, float duration)
    {
        float time = 0f;
        // time runs from 0 to 1, so step is the fraction covered per second; a duration of 2 gives
        // 0.5.
        float step = 1f / duration;

        while (1f - time > 0.01f)
        {
            Time.timeScale = Mathf.Lerp(start, end, time);
            // Unscaled deltaTime is real time, so duration stays in real seconds even while slowed
            // or starting from a timescale of zero.
            time += step * Time.unscaledDeltaTime;
            yield return null;
        }

        // The loop stops within 0.01 of the end, so the exact target is set here.
        Time.timeScale = end;
    }
}
