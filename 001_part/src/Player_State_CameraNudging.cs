/*
 * Player state that removes movement forces, keeps object glow and turns the view toward a target.
 * The target, curve, duration and completion trigger come from the TA_NudgeCamera passed on entry.
 */
using FullInspector;

public class Player_State_CameraNudging : Player_State_Base
{
	private Player_Behavior_CameraNudging _cameraNudging;

	protected override void SetupPlayerBehaviors()
	{
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_Forceless));
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_ObjectGlow));
		_cameraNudging = _stateUtilities.AddStateElementOfType(typeof(Player_Behavior_CameraNudging)) as Player_Behavior_CameraNudging;
	}

	protected override void OnEnter(object passedObject)
	{
		// EnterState calls this before notifying elements, so the nudge behavior has its fields
		// set before its own OnEnter reads them.
		TA_NudgeCamera trigger = (TA_NudgeCamera)passedObject;
		_cameraNudging.LookTarget = trigger.LookTarget;
		_cameraNudging.RotationSpeedCurve = trigger.CameraRotationSpeedCurve;
		_cameraNudging.RotationDuration = trigger.RotationDuration;
		_cameraNudging.OnCompleteTrigger = trigger.TriggerToCallOnComplete;
	}
}
