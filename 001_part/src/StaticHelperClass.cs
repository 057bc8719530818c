/*
 * Stateless helpers used across the game: vector distance and angle math, integer wrapping,
 * layer-mask tests, enum and type conversion from strings, scene persistence, and frame-based
 * update throttling. Each reads only its arguments and Unity's global time, scene or physics
 * state.
 */
using System.Collections.Generic;
using System.Linq;

using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class StaticHelperClass
{
    public static float CalculateDistance(Vector3 p1, Vector3 p2)
    {
        Vector3 vector = new Vector3(p1.x - p2.x, p1.y - p2.y, p1.z - p2.z);
        // Euclidean distance with a double square root: (0,0,0) to (3,4,0) gives 5.
        return (float)System.Math.Sqrt((vector.x * vector.x + vector.y * vector.y + vector.z * vector.z));
    }

    public static IEnumerable<T> FindAllInterfacesOfType<T>()
    {
        // Collects the MonoBehaviours present at call time; OfType filters lazily, so the matches
        // are evaluated when the result is enumerated.
        var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        var matches = behaviours.OfType<T>();
        return matches;
    }

    public static Vector3 MakeObjectStandOnGround(Transform t, float colliderHeight, Vector3 downwardsDirection)
    {
        float raycastDistance = 5f;
        float gapBetweenGroundAndBottom = 0;

        // The ray reaches at most 5 units, tests all layers and ignores triggers.
        if (Physics.Raycast(t.position, downwardsDirection, out var hit, raycastDistance, Physics.AllLayers, QueryTriggerInteraction.Ignore))
        {
            // Backs off from the hit by half the height, so the centre sits that far above the
            // ground. With down (0,-1,0), a hit at y 0 and height 2, the result is y 1. With no
            // hit, the position is unchanged.
            return hit.point - downwardsDirection * ((colliderHeight / 2) + gapBetweenGroundAndBottom);
        }
        else
        {
            return t.position;
        }
    }

    public static bool IsInsideBoundaryBox(BoxCollider boundaryBox, Transform t)
    {
        return boundaryBox.bounds.Contains(t.position);
    }

    public static int Wrap(int value, int min, int max)
    {
        // Above max, the offset from min is reduced modulo the range size: Wrap(7,0,4) gives
        // 7%5=2. Below min, Modulo is used because % keeps the sign: Wrap(-1,0,4) gives 4.
        if (value > max) return ((value - min) % (max - min + 1)) + min;
        if (value < min) return (Modulo(value - min, (max - min + 1))) + min;
        return value;
    }

    public static int Modulo(int a, int b) //real modulo, because % in C# is the remainder
    {
        // Modulo(-1,5): -1%5 is -1, plus 5 is 4, and 4%5 is 4; for a positive b the result lies in
        // 0..b-1.
        return ((a % b) + b) % b;
    }

    //Given an anchor (a place in space) and a line segment between two points, where is the point away from this line segment?
    //0 = right in in the middle, 1 = away from the anchor, 2 = past the targetPoint
    public static int PointOnWhichSideOfLineSegment(Vector3 anchorPoint, Vector3 targetPoint, Vector3 point)
    {
        Vector3 lineFromAToTarget = targetPoint - anchorPoint;
        Vector3 lineFromAToPoint = point - anchorPoint;

        // A dot product of zero or less means the point lies beside or behind the anchor relative
        // to the target, which returns 1.
        float dot = Vector3.Dot(lineFromAToPoint, lineFromAToTarget);

        if (dot > 0)
        {
            float lengthToPoint = lineFromAToPoint.magnitude;
            float lengthToTarget = lineFromAToTarget.magnitude;

            // Compares straight distances from the anchor, not projections, so a point well off to
            // the side still returns 0 if it is no farther away than the target.
            if (lengthToPoint <= lengthToTarget)
            {
                return 0;
            }
            else
            {
                return 2;
            }
        }
        else
        {
            return 1;
        }
    }

    public static T ConvertObjectToEnum<T>(object o)
    {
        // Only logs here; the parse below is still attempted.
        if (!typeof(T).IsEnum)
        {
            Debug.LogError("ERROR. " + o + " is not an enum");
        }

        T value;
        try
        {
            // A failed parse, including a null o whose ToString throws, is caught and gives
            // default(T).
            value = (T)System.Enum.Parse(typeof(T), o.ToString());
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
            Debug.Log("Error with parsing save data, going to use default value: " + default(T));
            value = default(T);
        }

        return value;
    }

    public static void SetDontDestroyOnLoad(GameObject gameObject)
    {
        if (gameObject == null) return;
        // Unparented first, because Unity's DontDestroyOnLoad applies to root objects.
        gameObject.transform.parent = null;
        Object.DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// This makes the gameObject not persistent anymore, because it has been moved back to around where the rest of the stuff is
    /// </summary>
    /// <param name="gameObject"></param>
	public static void RemoveDontDestroyOnLoad(GameObject gameObject)
    {
        gameObject.transform.parent = null;
        // MoveGameObjectToScene needs a root object, which is why the unparenting comes first.
        SceneManager.MoveGameObjectToScene(gameObject, SceneManager.GetActiveScene());
    }

    /// <summary>
    /// Takes a string input, truncates everything after a specified character, and returns the remainder of the input string
    /// </summary>
    /// <param name="input"></param>
    /// <param name="stopCharacter"></param>
    /// <returns>Trimmed-down string</returns>
    public static string TrimAfterSpecificCharacter(string input, string stopCharacter)
    {
        // Ordinal search: "save_01" with "_" gives "save"; when the character is absent the input
        // is returned unchanged.
        var index = input.IndexOf(stopCharacter, System.StringComparison.Ordinal);
        if (index >= 0) input = input.Substring(0, index);
        return input;
    }

    public static float ValueMapper(float originalValue, float originalMin, float originalMax, float newMin, float newMax)
    {
        // Linear map: 5 in [0,10] maps to 50 in [0,100]. Values outside the range extrapolate, and
        // equal original bounds give a float division by zero.
        return newMin + (originalValue - originalMin) * (newMax - newMin) / (originalMax - originalMin);
    }

    /// <summary>
    /// Each value is a frame interval read by UpdateInterval.
    /// </summary>
    public enum UpdatePriority
    {
        D_VeryLow = 128,
        C_Low = 32,
        B_Medium = 8,
        A_High = 2,
    }

    public static bool UpdateInterval(UpdatePriority priority)
    {
        // True on frames whose number divides evenly by the value, so B_Medium is true once every
        // 8 frames.
        return (Time.frameCount % (int)priority) == 0;
    }

    public static void ToggleGameObject(GameObject obj, TA_ToggleGameObject.ActiveState setObjectTo)
    {
        if (obj == null) return;

        // Any state other than Toggle or Activate deactivates the object.
        if (setObjectTo == TA_ToggleGameObject.ActiveState.Toggle)
        {
            obj.SetActive(!obj.activeSelf);
        }
        else if (setObjectTo == TA_ToggleGameObject.ActiveState.Activate)
        {
            obj.SetActive(true);
        }
        else
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// https://gamedev.stackexchange.com/questions/129973/why-does-editordebug-log-clear-also-remove-logs-from-play-mode/130017#130017
    /// </summary>
    public static void ClearTheConsole()
    {
        // Reflects into the editor's log type, which resolves only where the UnityEditor assembly
        // is loaded.
        var type = System.Type.GetType("UnityEditor.LogEntries, UnityEditor.dll");
        var method = type.GetMethod("Clear", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
        method.Invoke(null, null);
    }

    public static void InvokeGarbageCollector()
    {
        Resources.UnloadUnusedAssets(); //The GC (Garbage Collect) might not do everything. Any loose thing doesn't destroy the parents (i.e. if mesh doesn't exist, make sure mesh renderer also doesn't exist)
        Caching.ClearCache();
    }

    public static TextMeshPro CreateTextMeshPro(Transform parent)
    {
        GameObject go = new GameObject();
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        // The text faces the opposite way from the parent's forward.
        go.transform.forward = -parent.forward;
        go.name = parent.name + "_TextMeshPro";

        TextMeshPro comp = go.AddComponent<TextMeshPro>();
        comp.fontSize = 1.5f;
        comp.alignment = TextAlignmentOptions.Top;

        return comp;
    }

    //General relative tolerance:
    //https://floating-point-gui.de/errors/comparison/
    public static bool FloatsNearlyEqual(float f1, float f2)
    {
        var epsilon = 0.00001;
        // Absolute tolerance of 1e-5 computed in double: 1.000001 and 1.000005 are equal, while
        // 1.0 and 1.0001 are not.
        return System.Math.Abs(f1 - f2) < epsilon;
    }

    public static float PreciseAngleBetweenVectors(Vector3 v1, Vector3 v2, Vector3 up, bool returnDegrees = true)
    {
        var cross = Vector3.Cross(v1, v2);
        var dot = Vector3.Dot(v1, v2);
        // Atan2 of the cross length and the dot product gives an unsigned angle from 0 to π.
        var angle = Mathf.Atan2(cross.magnitude, dot);

        if(Vector3.Dot(up, cross) < 0) //< 0 = cross is in an opposite direction than up. 
        {
            // The sign turns negative when the cross product opposes up, so the result runs from
            // -180 to 180 degrees.
            angle = -angle;
        }

        return returnDegrees ? angle * Mathf.Rad2Deg : angle; 
    }

    /// <summary>
    /// True from frame 6 onward.
    /// </summary>
    public static bool GameHasHadTimeToInitialize => Time.frameCount > 5;

    public static bool IsInsideLayerMask(LayerMask mask, int layer)
    {
        // Bit test: for mask 0b101 and layer 2 the OR is unchanged, so the result is true; for
        // layer 1 it is false.
        return mask == (mask | (1 << layer));
    }

    public static System.Type ConvertStringToType(string stringToConvert)
    {
        // Looks only in the executing assembly and needs the full name, including any namespace;
        // returns null when no type matches.
        return System.Reflection.Assembly.GetExecutingAssembly().GetType(stringToConvert);        
    }
}
