/*
 * Activates its mechanics while the sensor is lit and deactivates them otherwise, checking every
 * frame. Lit means a test point is reached by a light in LightCollider.AllLights, as judged by
 * LightChecker with the shadow finder's layer mask. The static events are shared by every sensor
 * instance and announce changes between lit and unlit.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;

public class LM_Toggle_LightActivation : LM_Toggle_Abstract
{
	[InspectorDivider]
	public Collider LightCheckCollider;
	public List<Transform> PointsToCheck;
	public enum LightActivationConditionsEnum { AnyPointInLight, AllPointsInLight }
	public LightActivationConditionsEnum LightActivationConditions; 

    public delegate void SensorDelegate();

    public static event SensorDelegate OnLightSensorActivated;
    public static event SensorDelegate OnLightSensorDeactivated;
	public static event SensorDelegate OnLightSensorToggled;

	private bool _activated;
	private List<Light> _overlappingLights;

	private void Update()
	{
		DisableIfSomethingIsMissing();
		if (!enabled) return;
		if(CheckIfInLight())
		{
			// Activate runs every lit frame; the events fire only on the change from unlit, and
			// only when OnLightSensorActivated has a subscriber, which also gates
			// OnLightSensorToggled.
			Activate();
            if (OnLightSensorActivated != null && _activated == false)
            {
                OnLightSensorActivated.Invoke();
				OnLightSensorToggled?.Invoke();
            }
			_activated = true;
		}
		else 
		{
			Deactivate();
            if (OnLightSensorDeactivated != null && _activated == true)
            {
                OnLightSensorDeactivated.Invoke();
				OnLightSensorToggled?.Invoke();
            }
			_activated = false;
		}
	}

	private bool CheckIfInLight()
	{
		_overlappingLights = LightCollider.AllLights;
		if(_overlappingLights.Count < 1)
		{
			return false;
		}

		int maxAmountToCheckIn = 0;
		// With no points listed, the collider's own position is the single test point.
		if(PointsToCheck.Count < 1)
		{
			return IsPointInLight(LightCheckCollider.transform.position, ref _overlappingLights);
		}

		for(int i = 0; i < PointsToCheck.Count; i++)
		{
			if(IsPointInLight(PointsToCheck[i].position, ref _overlappingLights))
			{
				if(LightActivationConditions == LightActivationConditionsEnum.AnyPointInLight)
				{
					return true;
				}
				else
				{
					maxAmountToCheckIn += 1;
				}
			}
		}
		// AllPointsInLight passes only when the lit count equals the point count, for example 3 of
		// 3.
		return maxAmountToCheckIn == PointsToCheck.Count;
	}

	private bool IsPointInLight(Vector3 point, ref List<Light> overlappingLights)
	{
		for (int j = 0; j < overlappingLights.Count; j++)
		{
			if (LightChecker.CheckIfPointIsInLight(overlappingLights[j], point, Player_Manager.Instance.Common.PlayerShadowFinder.ObjectsToHitLayerMask))
			{
				return true;
			}
		}
		return false;
	}

	private void DisableIfSomethingIsMissing()
	{
		bool somethingMissing = false;
		if (Player_Manager.Instance.Common.PlayerShadowFinder == null)
		{
			Debug.LogError(this.gameObject.name + " needs a ShadowFinder");
			somethingMissing = true;
		}

		if (LightCheckCollider == null)
		{
			Debug.LogError(this.gameObject.name + " needs a collider");
			somethingMissing = true;
		}

		if (somethingMissing == true)
		{
			this.enabled = false;
		}
	}
}
