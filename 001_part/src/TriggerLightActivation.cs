/*
 * Checks on every update whether a collider's position or a set of points is lit by any light in
 * LightCollider.AllLights. Entering light fires Activate, leaving light fires Deactivate, and
 * either change fires Toggle. The lit state from the previous update is kept so that only
 * transitions fire, except on the first update. Light tests go through LightChecker using the
 * player shadow finder's layer mask.
 */
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

/// <summary>
/// See description on TriggerAbstract.
/// </summary>
public class TriggerLightActivation : TriggerAbstract
{
    [InspectorDivider]
    [InspectorHeader("Light Activation Settings:")]
    #region Variables (serialized)

    public enum ActivationTypeEnum
    {
        Activate,
        Deactivate,
        Toggle,
    }
    public ActivationTypeEnum ActivationType;
    public Collider LightCheckCollider;
    public enum LightActivationConditionsEnum
    {
        AnyPointInLight,
        AllPointsInLight
    }
    public LightActivationConditionsEnum LightActivationConditions;
    public List<Transform> PointsToCheck;
    #endregion variables
    #region Variables (private)

    private Transform _transform;
    private bool _wasInLightLastFrame;
    private List<Light> _overlappingLights;

    private bool _isInFirstFrame = true;
    #endregion

    protected override void SecondAwake()
    {
        _transform = transform;
    }

    protected override void SecondUpdate()
    {
        // Missing references are checked on every update, so the component disables itself as soon
        // as the shadow finder or the collider is null.
        DisableIfSomethingIsMissing();
        if (!enabled) return;
        TriggerBasedOnActivationType();
    }

    private void DisableIfSomethingIsMissing()
    {
        bool disable = false;
        if (Player_Manager.Instance.Common.PlayerShadowFinder == null)
        {
            Debug.LogError(gameObject.name + " needs a ShadowFinder");
            disable = true;
        }

        if (LightCheckCollider == null)
        {
            Debug.LogError(gameObject.name + " needs a collider");
            disable = true;
        }

        if (disable)
        {
            enabled = false;
        }
    }

    private void TriggerBasedOnActivationType()
    {
        bool inLight = CheckIfInLight();
        if (ActivationType == ActivationTypeEnum.Activate)
        {
            // On the first update there is no previous state, so Activate fires if the target is
            // already lit and Deactivate fires if it is already dark, while Toggle waits for a
            // real change.
            if (_isInFirstFrame)
            {
                if (inLight)
                {
                    Trigger();
                }
            }
            else if (inLight && _wasInLightLastFrame == false)
            {
                Trigger();
            }
        }
        else if (ActivationType == ActivationTypeEnum.Deactivate)
        {
            if (_isInFirstFrame)
            {
                if (!inLight)
                {
                    Trigger();
                }
            }
            else if (!inLight && _wasInLightLastFrame)
            {
                Trigger();
            }
        }
        else if (ActivationType == ActivationTypeEnum.Toggle)
        {
            if (!_isInFirstFrame && inLight != _wasInLightLastFrame)
            {
                Trigger();
            }
        }

        // Both values are updated after the comparison, whether or not Trigger ran.
        _wasInLightLastFrame = inLight;
        _isInFirstFrame = false;

    }

    private bool CheckIfInLight()
    {
        _overlappingLights = LightCollider.AllLights;

        // When there are no lights at all, the target counts as not in light.
        if (_overlappingLights.Count < 1)
        {
            return false;
        }

        int pointsInLightCounter = 0;
        // With no points listed, only the position of LightCheckCollider's transform is tested,
        // and LightActivationConditions does not matter.
        if (PointsToCheck.Count < 1)
        {
            return IsPointInLight(LightCheckCollider.transform.position, ref _overlappingLights);
        }
        
        for (int i = 0; i < PointsToCheck.Count; i++)
        {
            if (IsPointInLight(PointsToCheck[i].position, ref _overlappingLights))
            {
                if (LightActivationConditions == LightActivationConditionsEnum.AnyPointInLight)
                {
                    return true;
                }
                //Conditions are AllPointsInLight

                pointsInLightCounter++;
            }
        }

        // Example: with AllPointsInLight and four points of which three are lit, 3 is not 4, so
        // the result is false; AnyPointInLight would have returned true at the first lit point.
        return pointsInLightCounter == PointsToCheck.Count;
    }

    /// <summary>
    /// A point counts as lit when at least one light reaches it, and the search stops at the first
    /// such light.
    /// </summary>
    private bool IsPointInLight(Vector3 point, ref List<Light> overlappingLights)
    {
        for (int i = 0; i < overlappingLights.Count; i++)
        {
            if (LightChecker.CheckIfPointIsInLight(overlappingLights[i], point, Player_Manager.Instance.Common.PlayerShadowFinder.ObjectsToHitLayerMask))
            {
                return true;
            }
        }
        return false;
    }
}
