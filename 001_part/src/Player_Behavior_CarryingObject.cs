/*
 * Keeps a carried object at a fixed offset from the player body on every physics step, or parents
 * it to the main camera's transform when the object is marked as movable with the camera. OnEnter
 * stores the object only when the passed value is a PortableObject; before any object is stored,
 * the fixed update does nothing.
 */
using UnityEngine;

public class Player_Behavior_CarryingObject : Player_Behavior_Base {
	#region Object moving variables
	private Transform _portableObjectTran;
	private float _distanceToFarSideOfObject;
	private float _distanceDifference;
	#endregion

	#region Portable object
	private PortableObject _portableObject;
	#endregion

	#region Master Class Methods
	public Player_Behavior_CarryingObject (Player_Common common) : base (common) {
	}
	protected override StateElementType GetStateElementType () {
		return StateElementType.Carry;
	}
	protected override void OnEnter (object passedObject) {
		if (passedObject == null) {
			return;
		}
		if (_playerCommon.IsObjectOfType (passedObject, typeof (PortableObject)) == false) {
			return;
		}
		// If the passed value is null or of another type, both fields keep whatever an earlier
		// carry left in them.
		_portableObject = passedObject as PortableObject;
		_portableObjectTran = _portableObject.transform;
	}
	#endregion
	
	#region Update Methods
	protected override void OnFixedUpdate () {
		CarryObject ();
	}
	#endregion

	#region Object Manipulation Methods
	private void CarryObject () {
		if (_portableObjectTran == null) {
			return;
		}
		// Parenting to the camera makes the object follow the view, and the fixed-offset placement
		// below is skipped for such objects.
		if (_portableObject.CanBeMovedFreelyWithCamera == true) {
			MakeObjectsRotateWithCamera ();
			return;
		}
		// CarryOffset is read in body-facing space, rotated by the body's forward and up, so an
		// offset of (0, 0, 1) always sits one unit in front of the body whichever way it faces.
		Vector3 worldOffsetFromBody = Quaternion.LookRotation (_playerCommon.PlayerBodyTransform.forward, _playerBodyTransform.up) * _portableObject.CarryOffset;
		_portableObjectTran.position = _playerBodyTransform.position + worldOffsetFromBody;
	}
	private void MakeObjectsRotateWithCamera () {
		_portableObjectTran.parent = Camera.main.transform;
	}
	#endregion
}
