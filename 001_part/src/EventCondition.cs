/*
 * Evaluates one configurable game condition each time ConditionMet is called. The value to read is
 * picked by MyVariableToCheck and comes from EventLogManager statistics, the player manager, child
 * box colliders, or activations of a subscribed trigger. That value is compared with a threshold
 * using MyConditionType. Time-based variables compare against _timeConditionNumber, which is
 * resolved once in Awake from a preset or from ConditionNumber; every other variable compares
 * against ConditionNumber directly. True/false states are turned into 1 or 0 first, so
 * ConditionNumber 1 with EqualTo means "is true". Start sets up the colliders or the target state
 * type only for the variables that need them, and OnEnable/OnDisable manage the trigger
 * subscription.
 */
using System;
using UnityEngine;

public class EventCondition : MonoBehaviour
{
    [Header("Basic setup")]
    public VariableToCheck MyVariableToCheck;
    /// <summary>
    /// Operator applied by CheckCondition for every variable, including the 0/1 boolean ones.
    /// </summary>
    public LM_Eval_CallTrigger.ConditionType MyConditionType;
    /// <summary>
    /// Read only once, in Awake, so changing it at runtime does not change time thresholds.
    /// </summary>
    public PredefinedTimeConditionEnum PredefinedTimeConditions;
    /// <summary>
    /// Threshold for counts and boolean values; for time variables it is used only when the preset
    /// is A_UseConditionNumber.
    /// </summary>
    public float ConditionNumber;

    [ShowWhen(nameof(MyVariableToCheck), VariableToCheck.PlayerIsInSpecificState)]
    public string TargetPlayerStateString = "";
    /// <summary>
    /// Resolved in Start from TargetPlayerStateString and matched by exact type, so a subclass of
    /// the target state does not count as a match.
    /// </summary>
    private Type _targetPlayerStateType;
        
    [ShowWhen(nameof(MyVariableToCheck), VariableToCheck.TriggerActivatedCount, VariableToCheck.TimeSinceTriggerActivated)]
    public TriggerAbstract TriggerToCheck;
    /// <summary>
    /// Incremented by SetTriggerVariables on each TriggerToCheck activation while this component is
    /// enabled; nothing here resets it.
    /// </summary>
    private int _triggerActivationCount = 0;
    /// <summary>
    /// Time.time of the most recent activation, used to compute the elapsed time for
    /// TimeSinceTriggerActivated.
    /// </summary>
    private float _lastTriggerTimeStamp = 0;

    /// <summary>
    /// Preset thresholds chosen through PredefinedTimeConditions in GetTimeConditionNumber.
    /// </summary>
    private const float VERY_SHORT_TIME = 30f;
    private const float SHORT_TIME = 60f;
    private const float MEDIUM_TIME = 90f;
    private const float LONG_TIME = 120f;
    private const float VERY_LONG_TIME = 150f;
    private const float SUPER_LONG_TIME = 180f;
    private const float ULTRA_LONG_TIME = 240f;

    /// <summary>
    /// Cached threshold for every TimeSince and TimeInLevel variable.
    /// </summary>
    private float _timeConditionNumber;
    /// <summary>
    /// Number of distinct entries into the boxes, counted on the rising edge in ConditionMet.
    /// </summary>
    private float _timesInTriggerBox;
    /// <summary>
    /// Edge-detection flag, so that standing inside a box is counted as only one entry.
    /// </summary>
    private bool _timesInTriggerBox_InBoxLastFrame;
    /// <summary>
    /// Filled in Start only for the two trigger-box variables.
    /// </summary>
    private BoxCollider[] _boxColliders;

    /// <summary>
    /// Returns false for enum values with no case. The TimesEnteredTriggerBox case changes state,
    /// so entries are only seen when ConditionMet happens to be called while the player is inside;
    /// a quick pass through a box between two calls is missed.
    /// </summary>
    public bool ConditionMet()
    {
        bool conditionMet = false;
        switch (MyVariableToCheck)
        {
            case VariableToCheck.TimeInLevelSeconds:
                conditionMet = CheckCondition(EventLogManager.TimeInLevel, _timeConditionNumber, MyConditionType);
                break;
            case VariableToCheck.DeathsInLevel:
                conditionMet = CheckCondition(EventLogManager.DeathsInLevel, ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.TimeSinceLastDeath:
                conditionMet = CheckCondition(EventLogManager.TimeSinceLastDeath, _timeConditionNumber, MyConditionType);
                break;
            case VariableToCheck.VOCurrentlyActive:
                conditionMet = CheckCondition(EventLogManager.VOCurrentlyActive, ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.TimeSinceLastVO:
                conditionMet = CheckCondition(EventLogManager.TimeSinceLastVOCompleted, _timeConditionNumber, MyConditionType);
                break;
            case VariableToCheck.AnyVOInQueue:
                // Counts as 1 when the queue holds at least one entry, otherwise 0.
                bool queueContainsVO = Player_Manager.Instance.Common.AudioLogManager.VoiceOverQueue.Count >= 1;
                conditionMet = CheckCondition(Convert.ToSingle(queueContainsVO), ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.NumberOfVOPlayed:
                conditionMet = CheckCondition(EventLogManager.NumberOfVOsTriggeredInLevel, ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.PlayerActivity:
                conditionMet = CheckCondition(EventLogManager.PlayerActivity, ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.ButtonPushCount:
                conditionMet = CheckCondition(EventLogManager.LevelButtonPushCount, ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.TimeSinceButtonHasBeenPushed:
                conditionMet = CheckCondition(EventLogManager.TimeSinceButtonPushed, _timeConditionNumber, MyConditionType);
                break;
            case VariableToCheck.PlayerInsideTriggerBox:
                conditionMet = CheckCondition(Convert.ToSingle(PlayerInsideTriggerBox()), ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.MothersConnected:
                conditionMet = CheckCondition(EventLogManager.MothersConnected, ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.JumpCount:
                conditionMet = CheckCondition(EventLogManager.LevelJumpCount, ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.TimeSinceLastJumped:
                conditionMet = CheckCondition(EventLogManager.TimeSinceLastJumped, _timeConditionNumber, MyConditionType);
                break;
            case VariableToCheck.PlayerIsInNormalStates:
                bool playerIsInNormalState = false;
                // Any current state other than these three counts as normal.
                if (Player_Manager.Instance.CurrentState is not Player_State_Airborne and not Player_State_ShadowSinking and not Player_State_Respawn)
                {
                    playerIsInNormalState = true;
                }
                conditionMet = CheckCondition(Convert.ToSingle(playerIsInNormalState), ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.LightSensorsActivatedCount:
                conditionMet = CheckCondition(EventLogManager.LevelLightSensorsActivatedCount, ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.TimeSinceLightSensorHasBeenActivated:
                conditionMet = CheckCondition(EventLogManager.TimeSinceLightSensorActivated, _timeConditionNumber, MyConditionType);
                break;
            case VariableToCheck.LightSensorsDeactivatedCount:
                conditionMet = CheckCondition(EventLogManager.LevelLightSensorsDeactivatedCount, ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.TimeSinceLightSensorHasBeenDeactivated:
                conditionMet = CheckCondition(EventLogManager.TimeSinceLightSensorDeactivated, _timeConditionNumber, MyConditionType);
                break;
            case VariableToCheck.LightSensorsToggleCount:
                conditionMet = CheckCondition(EventLogManager.LevelLightSensorsToggledCount, ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.TimeSinceLightSensorHasBeenToggled:
                conditionMet = CheckCondition(EventLogManager.TimeSinceLightSensorToggled, _timeConditionNumber, MyConditionType);
                break;
            case VariableToCheck.LightBeamsCreatedCount:
                conditionMet = CheckCondition(EventLogManager.LevelLightBeamsCreatedCount, ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.TimeSinceLightBeamHasBeenCreated:
                conditionMet = CheckCondition(EventLogManager.TimeSinceLightBeamCreated, _timeConditionNumber, MyConditionType);
                break;
            case VariableToCheck.TimesEnteredTriggerBox:
                // Rising edge. For example, inside for calls 1–3, outside on call 4 and inside on
                // call 5 gives a count of 2. Each call can test containment up to twice.
                if (PlayerInsideTriggerBox() && _timesInTriggerBox_InBoxLastFrame == false)
                {
                    _timesInTriggerBox++;
                    _timesInTriggerBox_InBoxLastFrame = true;
                }
                else if (PlayerInsideTriggerBox() == false)
                {
                    _timesInTriggerBox_InBoxLastFrame = false;
                }
                
                conditionMet = CheckCondition(_timesInTriggerBox, ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.TriggerActivatedCount:
                conditionMet = CheckCondition(_triggerActivationCount, ConditionNumber, MyConditionType);
                break;
            case VariableToCheck.TimeSinceTriggerActivated:
                // Before the first activation the result stays false whatever the operator, even
                // for NotEqualTo or LowerThan.
                if (_triggerActivationCount >= 1)
                {
                    // Example: activated at Time.time 100 and checked at 145 gives timeDiff 45;
                    // with the B_VeryShortTime preset (30) and HigherThan, the condition is met.
                    float timeDiff = Time.time - _lastTriggerTimeStamp;
                    conditionMet = CheckCondition(timeDiff, _timeConditionNumber, MyConditionType);
                }
                break;
            case VariableToCheck.PlayerIsInSpecificState:

                bool playerIsInSpecificState = false;
                // GetType returns the runtime type, which is compared for an exact match with the
                // type resolved in Start.
                Type currentStateType = Player_Manager.Instance.CurrentState.GetType();
                if (currentStateType == _targetPlayerStateType)
                {
                    playerIsInSpecificState = true;
                }
                conditionMet = CheckCondition(Convert.ToSingle(playerIsInSpecificState), ConditionNumber, MyConditionType);
                break;
            default:
                break;
        }

        return conditionMet;
    }

    private void SetTriggerVariables()
    {
        _triggerActivationCount++;
        _lastTriggerTimeStamp = Time.time;
    }

    /// <summary>
    /// True if the player's body transform lies inside any of the collected boxes, stopping at the
    /// first hit; an empty array gives false.
    /// </summary>
    private bool PlayerInsideTriggerBox()
    {
        foreach (BoxCollider boxCollider in _boxColliders)
        {
            bool playerInBox = StaticHelperClass.IsInsideBoundaryBox(boxCollider, Player_Manager.Instance.Common.PlayerBodyTransform);
            if (playerInBox)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Maps the preset to its constant; A_ returns ConditionNumber, and an unrecognised value
    /// returns 0.
    /// </summary>
    private float GetTimeConditionNumber()
    {
        switch (PredefinedTimeConditions)
        {
            case PredefinedTimeConditionEnum.A_UseConditionNumber:
                return ConditionNumber;
            case PredefinedTimeConditionEnum.B_VeryShortTime:
                return VERY_SHORT_TIME;
            case PredefinedTimeConditionEnum.C_ShortTime:
                return SHORT_TIME;
            case PredefinedTimeConditionEnum.D_MediumTime:
                return MEDIUM_TIME;
            case PredefinedTimeConditionEnum.E_LongTime:
                return LONG_TIME;
            case PredefinedTimeConditionEnum.F_VeryLongTime:
                return VERY_LONG_TIME;
            case PredefinedTimeConditionEnum.G_SuperLongTime:
                return SUPER_LONG_TIME;
            case PredefinedTimeConditionEnum.H_UltraLongTime:
                return ULTRA_LONG_TIME;
            default:
                return 0;
        }
    }

    /// <summary>
    /// A is the live value and B is the threshold. EqualTo and NotEqualTo use exact float equality,
    /// so they suit counts and 0/1 values rather than elapsed times. An unrecognised conditionType
    /// returns false.
    /// </summary>
    private bool CheckCondition(float A, float B, LM_Eval_CallTrigger.ConditionType conditionType)
    {
        if (conditionType == LM_Eval_CallTrigger.ConditionType.EqualTo)
        {
            return A.Equals(B);
        }
        if (conditionType == LM_Eval_CallTrigger.ConditionType.NotEqualTo)
        {
            return !A.Equals(B);
        }
        if (conditionType == LM_Eval_CallTrigger.ConditionType.EqualOrHigherThan)
        {
            return A >= B;
        }
        else if (conditionType == LM_Eval_CallTrigger.ConditionType.EqualOrLowerThan)
        {
            return A <= B;
        }
        else if (conditionType == LM_Eval_CallTrigger.ConditionType.HigherThan)
        {
            return A > B;
        }
        else if (conditionType == LM_Eval_CallTrigger.ConditionType.LowerThan)
        {
            return A < B;
        }

        return false;
    }

    private void Awake()
    {
        // Cached once here, so later edits to PredefinedTimeConditions, or to ConditionNumber
        // under preset A, do not reach the time comparisons.
        _timeConditionNumber = GetTimeConditionNumber();
    }

    private void Start()
    {
        // Only these two variables test box containment, so other setups need no colliders.
        if (MyVariableToCheck == VariableToCheck.PlayerInsideTriggerBox || MyVariableToCheck == VariableToCheck.TimesEnteredTriggerBox)
        {
            InitializeBoxCollider();
        }

        if (MyVariableToCheck == VariableToCheck.PlayerIsInSpecificState)
        {
            // The string is converted to a Type once; ConditionMet only compares against the
            // cached result.
            _targetPlayerStateType = StaticHelperClass.ConvertStringToType(TargetPlayerStateString);
        }
    }

    private void OnEnable()
    {
        // Subscribes only when a trigger is assigned and the variable depends on it. OnDisable
        // tests the same condition so that the handler added here is the one removed.
        if (TriggerToCheck != null && (MyVariableToCheck == VariableToCheck.TriggerActivatedCount || MyVariableToCheck == VariableToCheck.TimeSinceTriggerActivated))
        {
            TriggerToCheck.OnTriggerActivated += SetTriggerVariables;
        }
    }

    private void OnDisable()
    {
        if (TriggerToCheck != null && (MyVariableToCheck == VariableToCheck.TriggerActivatedCount || MyVariableToCheck == VariableToCheck.TimeSinceTriggerActivated))
        {
            TriggerToCheck.OnTriggerActivated -= SetTriggerVariables;
        }
    }

    private void InitializeBoxCollider()
    {
        // Includes colliders on this object itself as well as on active children.
        _boxColliders = GetComponentsInChildren<BoxCollider>();
        if (_boxColliders.Length < 1)
        {
            // Only logged; execution continues with an empty array, so containment checks then
            // return false.
            Debug.LogError("ERROR. Has no BoxCollider for condition", this);
        }
        else
        {
            foreach (BoxCollider boxCollider in _boxColliders)
            {
                if (boxCollider == null)
                {
                    Debug.LogError("ERROR. Has no BoxCollider for condition", this);
                }
            }
        }

        // Puts the boxes on the trigger layer as triggers so they do not block the player
        // physically. Containment is measured with IsInsideBoundaryBox rather than with physics
        // events.
        foreach (BoxCollider collider in _boxColliders)
        {
            collider.gameObject.layer = LayerMask.NameToLayer(LayerManager.TRIGGER_LAYER);
            collider.isTrigger = true;
        }
    }

    /// <summary>
    /// Letters prefix the names; every option except A_UseConditionNumber maps to a constant from
    /// 30 to 240 in GetTimeConditionNumber.
    /// </summary>
    public enum PredefinedTimeConditionEnum
    {
        A_UseConditionNumber,
        B_VeryShortTime,
        C_ShortTime,
        D_MediumTime,
        E_LongTime,
        F_VeryLongTime,
        G_SuperLongTime,
        H_UltraLongTime
    }

    /// <summary>
    /// Unity serializes enum fields by their integer value, so inserting or reordering members
    /// changes what existing components check; new members belong at the end.
    /// </summary>
    public enum VariableToCheck
    {
        TimeInLevelSeconds,
        DeathsInLevel,
        TimeSinceLastDeath,
        VOCurrentlyActive,
        TimeSinceLastVO,
        NumberOfVOPlayed,
        PlayerActivity,
        PlayerInsideTriggerBox,
        MothersConnected,
        AnyVOInQueue,
        ButtonPushCount,
        TimeSinceButtonHasBeenPushed,
        JumpCount,
        TimeSinceLastJumped,
        PlayerIsInNormalStates,
        LightSensorsActivatedCount,
        TimeSinceLightSensorHasBeenActivated,
        LightSensorsDeactivatedCount,
        TimeSinceLightSensorHasBeenDeactivated,
        LightSensorsToggleCount,
        TimeSinceLightSensorHasBeenToggled,
        LightBeamsCreatedCount,
        TimeSinceLightBeamHasBeenCreated,
        TimesEnteredTriggerBox,
        TriggerActivatedCount,
        TimeSinceTriggerActivated,
        PlayerIsInSpecificState,
    }
}
