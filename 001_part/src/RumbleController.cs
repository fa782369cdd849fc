using System.Collections;
using UnityEngine;

/// <summary>
/// Controller vibration. A pulse runs both motors for a short real-time while, unless vibration is
/// off in the settings; a new pulse replaces a running one.
/// </summary>
public class RumbleController : Singleton<RumbleController>
{
    /// <summary>
    /// Current motor speeds, 0 to 1; both are zero while no pulse runs.
    /// </summary>
    float lowFrequency;
    float highFrequency;

    Coroutine coroutine_pulse;

    void OnDisable()
    {
        Rumble_Stop();
    }

    public void Rumble_Pulse(float lowFrequency, float highFrequency, float duration)
    {
        if (!SaveSystem.Load_Settings_General().vibration)
        {
            return;
        }

        if (coroutine_pulse != null)
        {
            StopCoroutine(coroutine_pulse);
        }
        coroutine_pulse = StartCoroutine(Coroutine_Pulse(lowFrequency, highFrequency, duration));
    }

    IEnumerator Coroutine_Pulse(float low, float high, float duration)
    {
        lowFrequency = low;
        highFrequency = high;

        // Real time, so a pulse also ends while the game is paused.
        yield return new WaitForSecondsRealtime(duration);

        coroutine_pulse = null;
        Rumble_Stop();
    }

    void Rumble_Stop()
    {
        lowFrequency = 0f;
        highFrequency = 0f;
    }
}
