/*
 * Decides whether a Unity light reaches a world position. Each public check first tests the spot
 * cone angle and the range. It then casts a physics ray from the light, or from far behind the
 * target for directional lights. The path counts as clear when nothing on the given layers is hit,
 * or when the hit is the target itself. The three public entry points differ only in how they
 * accept a hit: near the full ray length, equal to one GameObject, or inside a set of GameObjects.
 * Each entry point bumps counters that LogChecksPerFrame prints and resets once per frame while
 * _logChecks is set.
 */
using System.Collections.Generic;
using UnityEngine;

//Checks if a point is in a light cone or a light circle.
public static class LightChecker
{

    /// <summary>
    /// Half the full spot angle marks the cone's edge, and 0.495 makes the cone slightly narrower
    /// than that: a 60° spot accepts angles below 29.7°.
    /// </summary>
    private static readonly float SPOT_LIGHT_RADIUS_MULTIPLIER = 0.495f; //0.5f is 100% of the radius
    /// <summary>
    /// Scales the point light range; at 1 the light's full range is used.
    /// </summary>
    private static readonly float POINT_LIGHT_RANGE_MODIFIER = 1f;

    /// <summary>
    /// Frame of the last printed log; the counters reset when Time.frameCount moves past it.
    /// </summary>
    private static int _lastFrame = 0;
    private static int _overallChecks;
    private static int _angleChecks;
    private static int _rangeChecks;
    private static int _obstructionChecks;

    /// <summary>
    /// While false, LogChecksPerFrame only increments _overallChecks and never prints or resets
    /// anything.
    /// </summary>
    private static bool _logChecks = false;

    /// <summary>
    /// A position is lit when it is inside the angle and range, and the raycast from the light
    /// either hits nothing on the mask or stops within 0.01 of the target distance. A null light is
    /// never lit.
    /// </summary>
    public static bool CheckIfPointIsInLight(Light light, Vector3 targetPosition, LayerMask objectsToHitLayerMask)
    {
        LogChecksPerFrame();

        if (light == null)
        {
            return false;
        }

        // The cheap angle and range tests run first, so only candidates reach the raycast.
        if (!CheckIfInAngleAndRange(light, targetPosition))
        {
            return DrawDebugRays(light.transform.position, targetPosition, false);
        }

        if (!PathFromLightToPointIsClear(light, targetPosition, objectsToHitLayerMask))
        {
            return DrawDebugRays(light.transform.position, targetPosition, false);
        }

        return DrawDebugRays(light.transform.position, targetPosition, true);
    }

    /// <summary>
    /// Works like the position check, except that a hit counts as lit only if it lands on gameObj,
    /// so the target's own collider on the mask does not block it.
    /// </summary>
    public static bool CheckIfGameObjectIsInLight(Light light, GameObject gameObj, Vector3 targetPosition, LayerMask objectsToHitLayerMask)
    {
        LogChecksPerFrame();

        if (light == null)
        {
            return false;
        }

        if (!CheckIfInAngleAndRange(light, targetPosition))
        {
            return DrawDebugRays(light.transform.position, targetPosition, false);
        }

        if (!PathFromLightToPointIsClear(light, targetPosition, gameObj, objectsToHitLayerMask))
        {
            return DrawDebugRays(light.transform.position, targetPosition, false);
        }

        return DrawDebugRays(light.transform.position, targetPosition, true);
    }

    /// <summary>
    /// Accepts a hit on any member of gameObjects, so an object made of several colliders can list
    /// all of them.
    /// </summary>
    public static bool CheckIfGameObjectIsInLight(Light light, HashSet<GameObject> gameObjects, Vector3 targetPosition, LayerMask objectsToHitLayerMask)
    {
        LogChecksPerFrame();

        if (light == null)
        {
            return false;
        }

        if (!CheckIfInAngleAndRange(light, targetPosition))
        {
            return DrawDebugRays(light.transform.position, targetPosition, false);
        }

        if (!PathFromLightToPointIsClear(light, targetPosition, gameObjects, objectsToHitLayerMask))
        {
            return DrawDebugRays(light.transform.position, targetPosition, false);
        }

        return DrawDebugRays(light.transform.position, targetPosition, true);
    }

    /// <summary>
    /// Non-spot lights always pass the angle test, so a point light depends only on range, and an
    /// area light always fails on range.
    /// </summary>
    public static bool CheckIfInAngleAndRange(Light light, Vector3 targetPosition)
    {
        if (!IsInSpotAngle(light, targetPosition)) return false;
        if (!IsInRange(light, targetPosition)) return false;
        return true;
    }

    /// <summary>
    /// Returns the flag unchanged, so each caller can return its verdict through this call.
    /// </summary>
    private static bool DrawDebugRays(Vector3 pos1, Vector3 pos2, bool pointIsInLight)
    {
        
        return pointIsInLight;
    }
    #region Collider stuff

    /// <summary>
    /// Compares axis-aligned world bounds, so rotated colliders can report an overlap where their
    /// shapes do not touch; a null collider gives false.
    /// </summary>
    public static bool CheckIfCollidersOverlap(Collider a, Collider b)
    {
        if (a == null || b == null) return false;
        return a.bounds.Intersects(b.bounds);
    }

    public static bool CheckIfCollidersOverlap(BoxCollider a, BoxCollider b)
    {
        if (a == null || b == null) return false;
        return a.bounds.Intersects(b.bounds);
    }
    #endregion
    private static bool IsInSpotAngle(Light light, Vector3 position)
    {
        if (light == null) return false;
        // Only spot lights have a cone, so every other type passes here and IsInRange decides.
        if (light.type != LightType.Spot)
        {
            return true;
        }
        _angleChecks++;
        // Vector3.Angle returns 0 to 180 degrees between the light's forward and the direction to
        // the point.
        return Vector3.Angle(light.transform.forward, position - light.transform.position) < light.spotAngle * SPOT_LIGHT_RADIUS_MULTIPLIER;
    }

    private static bool IsInRange(Light l, Vector3 position)
    {
        if (l == null)
        {
            return false;
        }

        _rangeChecks++;
        // Spot and point lights compare straight-line distance with the range; directional lights
        // have no range and always pass; area lights and unlisted types fail.
        switch (l.type)
        {
            case LightType.Spot:
                return StaticHelperClass.CalculateDistance(l.transform.position, position) < l.range;
            case LightType.Directional:
                return true;
            case LightType.Point:
                return StaticHelperClass.CalculateDistance(l.transform.position, position) < l.range * POINT_LIGHT_RANGE_MODIFIER;
            case LightType.Area:
                return false;
        }

        return false;
    }

    private static bool PathFromLightToPointIsClear(Light light, Vector3 targetPosition, LayerMask objectsToHitLayerMask)
    {
        // The public callers already return false for a null light before this point.
        if (light == null) return true;

        _obstructionChecks++;
        RaycastHit hit;

        // Directional lights have no usable position, so the ray starts 1000 units back along
        // forward and travels toward the target from the light's direction.
        if (light.type == LightType.Directional)
        {
            Vector3 posBehindLight = targetPosition - (light.transform.forward * 1000);
            float dis = StaticHelperClass.CalculateDistance(posBehindLight, targetPosition);
            if (Physics.Raycast(posBehindLight, light.transform.forward, out hit, dis, objectsToHitLayerMask, QueryTriggerInteraction.Ignore))
            {
                // A hit within 0.01 of the full distance is the target itself; an earlier hit
                // means something blocks. With dis 1000, a hit at 999.995 is lit and a hit at 600
                // is blocked.
                return System.Math.Abs(dis - hit.distance) < 0.01f;
            }
        }
        else
        {
            Vector3 position = light.transform.position;
            float distance = StaticHelperClass.CalculateDistance(position, targetPosition);
            // The ray is exactly as long as the light-to-target distance, so colliders beyond the
            // target are ignored; triggers are skipped too, including LightCollider boxes.
            if (Physics.Raycast(position, targetPosition - position, out hit, distance, objectsToHitLayerMask, QueryTriggerInteraction.Ignore))
            {
                return System.Math.Abs(distance - hit.distance) < 0.01f;
            }
        }

        // No hit on the mask means the path is open.
        return true;
    }

    private static bool PathFromLightToPointIsClear(Light light, Vector3 targetPosition, GameObject gameObj, LayerMask objectsToHitLayerMask)
    {
        if (light == null) return true;

        _obstructionChecks++;
        RaycastHit hit;

        if (light.type == LightType.Directional)
        {
            Vector3 posBehindLight = targetPosition - (light.transform.forward * 1000);
            float dis = StaticHelperClass.CalculateDistance(posBehindLight, targetPosition);
            if (Physics.Raycast(posBehindLight, light.transform.forward, out hit, dis, objectsToHitLayerMask, QueryTriggerInteraction.Ignore))
            {
                // Any hit other than gameObj counts as blocked, including a collider in front of
                // it.
                return hit.transform.gameObject == gameObj;
            }
        }
        else
        {
            Vector3 position = light.transform.position;
            float distance = StaticHelperClass.CalculateDistance(position, targetPosition);
            if (Physics.Raycast(position, targetPosition - position, out hit, distance, objectsToHitLayerMask, QueryTriggerInteraction.Ignore))
            {
                return hit.transform.gameObject == gameObj;
            }
        }

        return true;
    }

    private static bool PathFromLightToPointIsClear(Light light, Vector3 targetPosition, HashSet<GameObject> gameObjects, LayerMask objectsToHitLayerMask)
    {
        if (light == null) return true;

        _obstructionChecks++;
        RaycastHit hit;

        Transform lightTransform = light.transform;

        // Combines both branches: the origin is either 1000 units behind the target along forward,
        // or the light's position.
        Vector3 position = light.type == LightType.Directional ? targetPosition - (lightTransform.forward * 1000) : lightTransform.position;
        float distance = StaticHelperClass.CalculateDistance(position, targetPosition);
        if (Physics.Raycast(position, targetPosition - position, out hit, distance, objectsToHitLayerMask, QueryTriggerInteraction.Ignore))
        {
            // gameObjects must be non-null once the ray hits something.
            return gameObjects.Contains(hit.transform.gameObject);
        }
        return true;
    }

    private static void LogChecksPerFrame()
    {
        _overallChecks++;

        if (!_logChecks) return;

        // The first call in a new frame prints the totals gathered since the last print, including
        // the current call, and then zeroes them.
        if (Time.frameCount > _lastFrame)
        {
            Debug.Log("Overall lightchecks: " + _overallChecks + ". Anglechecks: " + _angleChecks
            + ". Rangechecks: " + _rangeChecks + ". Obstructionchecks: " + _obstructionChecks);

            _overallChecks = 0;
            _angleChecks = 0;
            _rangeChecks = 0;
            _obstructionChecks = 0;

            _lastFrame = Time.frameCount;
        }
    }

    //Given a HashSet of lights, return only the lights where the point is within the light's cone
    public static HashSet<Light> GetLightConesThatOverlapPoint(HashSet<Light> lights, Vector3 targetPosition, LayerMask objectsToHitLayerMask)
    {
        // A new set is built on every call and belongs to the caller.
        HashSet<Light> lightConesThatOverlapPoint = new HashSet<Light>();

        LogChecksPerFrame();

        // A null or empty input gives an empty set.
        if (lights == null || lights.Count < 1) return lightConesThatOverlapPoint;

        foreach (var light in lights)
        {
            // Only angle and range are tested here, with no raycast, so obstructed lights are
            // still returned.
            if (CheckIfInAngleAndRange(light, targetPosition))
            {
                lightConesThatOverlapPoint.Add(light);

            }
        }

        return lightConesThatOverlapPoint;
    }
}
