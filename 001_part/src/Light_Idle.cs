/*
 * Makes the Light on the same object gently pulse, and can fade it in from zero. Defaults are read
 * once on first use and restored whenever the idle pulse starts or stops. The pulse coroutine runs
 * while enabled and idleAnimOn is set. A fade-in first stops any pulse or fade, then starts the
 * pulse when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Light_Idle : MonoBehaviour
{
    [SerializeField] bool idleAnimOn;
	Vector2 idleSpeed = new Vector2(.0201f, .0501f);
	[Range(0, 10)][SerializeField] float diffFromDefaultValue_Percentage_Override = 0;
	float diffFromDefaultValue_Percentage = 5;
	float diffFromDefaultValue;
	float default_Intensity;
	float default_Range;
	Light light;
	Coroutine coroutine_idle;
	Coroutine coroutine_intensityIncrease;
	/// <summary>
	/// Defaults are captured only on the first call, so later calls never overwrite them with
	/// values the pulse has changed.
	/// </summary>
	void SetInitials () { if (light != null) return;
        light = GetComponent<Light>();
		default_Intensity = light.intensity;
		default_Range = light.range;
    }
    void OnEnable()
    {
		SetInitials();
        if (idleAnimOn)
			Coroutine_Idle_Start();
    }
    void OnDisable ()
	{
		Coroutine_Idle_Stop();
	}
	void Coroutine_Idle_Start ()
	{
		if (coroutine_idle != null)
			return;
		coroutine_idle = StartCoroutine(Coroutine_Idle());
	}
	IEnumerator Coroutine_Idle ()
	{
		Light_SetToDefaults();
		float diffPerc = diffFromDefaultValue_Percentage;
		if (diffFromDefaultValue_Percentage_Override != 0)
			diffPerc = diffFromDefaultValue_Percentage_Override;
		// With range 10 and the default 5%, the range swings between 9.5 and 10.5.
		diffFromDefaultValue = default_Range * diffPerc / 100;
		float idleSpeed_Cur = UnityEngine.Random.Range(idleSpeed.x, idleSpeed.y);
		// The step grows with range: range 10 leaves the step between .0201 and .0501 per fixed
		// update.
		idleSpeed_Cur *= default_Range / 10;

		while (idleAnimOn)
		{
			light.intensity += idleSpeed_Cur;
			light.range += idleSpeed_Cur;
			// Only range is checked; intensity takes the same steps, so it drifts by the same
			// amount around its default.
			if ((idleSpeed_Cur > 0 && light.range >= default_Range + diffFromDefaultValue) ||
				(idleSpeed_Cur <= 0 && light.range <= default_Range - diffFromDefaultValue))
			{
				idleSpeed_Cur *= -1;
				yield return new WaitForSeconds(.25f);
			}
			yield return new WaitForFixedUpdate();
		}
		// Clearing the handle after idleAnimOn turns off lets a later start run again.
		coroutine_idle = null;
	}
	void Coroutine_Idle_Stop ()
	{
		if (coroutine_idle == null)
			return;
		StopCoroutine(coroutine_idle);
		coroutine_idle = null;
		Light_SetToDefaults();
	}
	void Light_SetToDefaults ()
	{
		light.intensity = default_Intensity;
		light.range = default_Range;
	}

	public void SetIntensity_ZeroToDefault (float time)
	{
		SetInitials();
		Coroutine_Idle_Stop();
		Coroutine_SetIntensity_ZeroToDefault_Stop();
        Light_SetToDefaults ();
		light.intensity = 0;

		coroutine_intensityIncrease = StartCoroutine(Coroutine_SetIntensity_ZeroToDefault(time));
	}
	IEnumerator Coroutine_SetIntensity_ZeroToDefault (float time)
	{
		float curTime = 0;
		// A zero time reaches the default after one step, and a zero default intensity skips the
		// loop.
		while (light.intensity < default_Intensity)
		{
			yield return new WaitForFixedUpdate();
			curTime += Time.fixedDeltaTime;
			light.intensity = Mathf.Lerp(0, default_Intensity, curTime / time);
		}
		Coroutine_Idle_Start();
		coroutine_intensityIncrease = null;
	}
	void Coroutine_SetIntensity_ZeroToDefault_Stop ()
	{
		if (coroutine_intensityIncrease == null)
			return;
		StopCoroutine(coroutine_intensityIncrease);
		coroutine_intensityIncrease = null;
	}
}
