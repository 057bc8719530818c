/*
 * Adds time to Timer on every frame in which the player's collider overlaps the assigned collider.
 * Once ConditionHasBeenMet is true, it enables a look-direction trigger and disables itself. Start
 * configures that trigger and switches it off first, so the trigger can only fire after the time
 * condition holds. Subclasses narrow the condition by overriding ConditionHasBeenMet.
 */
using UnityEngine;

[RequireComponent(typeof(TriggerLookDirection))]
public class CloseToObjectForAlongTimeAchievement : MonoBehaviour
{
    public Collider Collider;
    public float TimeToBeCloseToObject = 42f;
    public TriggerLookDirection TriggerDirectionToEnableAfterTime;

    [ReadOnly]
    public float Timer;

    const float _horizontalViewportOffset = .8f;
    const float _verticalViewportOffset = .8f;

    void Start()
    {
        if (TriggerDirectionToEnableAfterTime == null)
        {
            CustomDebug.LogError("Error. Needs to assign TriggerDirectionToEnableAfterTime to " + gameObject.name, DebugType.PlatformAPIs, this);
            enabled = false;

            return;
        }

		TriggerDirectionToEnableAfterTime.AngleOffsetPercentage = 0.5f;
        TriggerDirectionToEnableAfterTime.LookDirection = TriggerLookDirection.DirectionCondition.PlayerLooksAt;
        TriggerDirectionToEnableAfterTime.HorizontalMaxViewport = _horizontalViewportOffset;
        TriggerDirectionToEnableAfterTime.VerticalMaxViewport = _verticalViewportOffset;
        // Kept off so the look trigger cannot fire before enough time has been spent close to the
        // object.
        TriggerDirectionToEnableAfterTime.enabled = false;

        if(TriggerDirectionToEnableAfterTime.Target == null)
        {
            CustomDebug.LogError("Error. Needs to assign target for TriggerDirection", DebugType.PlatformAPIs, this);
        }
    }

    void Update()
    {
        if(LightChecker.CheckIfCollidersOverlap(Player_Manager.Instance.Common.PlayerCollider, Collider))
        {
            Timer += Time.deltaTime;
        }

        if (ConditionHasBeenMet())
        {
            TriggerEvent();
        }
    }

    protected virtual bool ConditionHasBeenMet()
    {
        // Strictly greater, so exactly 42 s does not yet pass.
        return Timer > TimeToBeCloseToObject;
    }

    void TriggerEvent()
    {
        TriggerDirectionToEnableAfterTime.enabled = true;
        // Disabling this component stops Update, so the trigger is enabled only once.
        enabled = false;
    }
}
