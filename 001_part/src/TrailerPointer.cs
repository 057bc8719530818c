/*
 * Debug helper for trailer shots: a marker object that is placed in front of the player, moved
 * with the keyboard, and can make the player body face it or hide meshes it overlaps. Each frame
 * Update turns the player toward the marker when that mode is on, then handles input and mesh
 * toggling. The marker's mesh is hidden while trailer mode is on, and the player rotation is reset
 * when look mode ends or the component is disabled.
 */
using UnityEngine;

public class TrailerPointer : MonoBehaviour
{
	public float PointerMoveSpeed = 5f;
	
	private MeshRenderer _pointerMeshRenderer;
	private bool _lookTowardsPointer = false;

	private void InitializePointer()
	{
		_pointerMeshRenderer = GetComponent<MeshRenderer>();
		// The marker casts no shadow and its collider is off, so it does not show up in the shots'
		// lighting and does not appear in its own OverlapBox check.
		_pointerMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		GetComponent<Collider>().enabled = false;
		name = "[Trailer_Pointer]";
	}

	public void Update()
	{
		UpdateCamera();
		UpdatePointer();
	}

	private void UpdateCamera()
	{
		if (_lookTowardsPointer == false){ return; }
		LookTowards();
	}
	
	private void OnEnable()
	{
		InitializePointer();
		FixateOnPlayer();
	}
	
	private void Start()
	{
		FixateOnPlayer();
	}

	private void OnDisable()
	{
		ResetCamera();
	}

	private void FixateOnPlayer()
	{
		// Two units in front of the player body, turned to face it; arrow-key movement is relative
		// to this facing.
		transform.position = Player_Manager.Instance.Common.PlayerBodyTransform.position + Player_Manager.Instance.Common.PlayerBodyTransform.forward * 2;
		transform.LookAt(Player_Manager.Instance.Common.PlayerBodyTransform);
	}

	private void UpdatePointer()
	{
		_pointerMeshRenderer.enabled = !BuildManager.TrailerMode;
		
		if (Input.GetKeyDown(KeyCode.P))
		{
			// Turning look mode off resets the player's rotation right away; turning it on takes
			// effect from the next UpdateCamera.
			_lookTowardsPointer = !_lookTowardsPointer;
			if (_lookTowardsPointer == false)
			{
				ResetCamera();
			}
		}
		
		MovePointer();
		ToggleMeshesInScene();
	}

	private void ResetCamera()
	{
		// Only the rotation is reset, to identity; the position is kept.
		Player_Manager.Instance.Common.PlayerBodyTransform.SetPositionAndRotation(Player_Manager.Instance.Common.PlayerBodyTransform.position, Quaternion.identity);
	}

	private void LookTowards()
	{
		Player_Manager.Instance.Common.PlayerBodyTransform.LookAt(transform.position);
	}

	private void OnGUI()
	{
		if (BuildManager.TrailerMode) { return; }
		
		GUILayout.BeginArea(new Rect(Vector2.zero,
			new Vector2(Screen.width, Screen.height)));
		GUILayout.Label ($"<b>Pointer</b> - Move with [ARROW KEYS] and [RIGHT-ALT] + [RIGHT-CTRL]: {transform.position}");
		GUILayout.Label ("Move to player with [K]");
		GUILayout.Label ("Toggle intersecting game objects with [L]");
		GUILayout.Label ($"Camera looks towards pointer with [P]: {_lookTowardsPointer}");
		GUILayout.EndArea();
	}

	private void MovePointer()
	{
		if (Input.GetKey(KeyCode.LeftArrow))
		{
			// Signs are flipped against the marker's own axes because it faces the player, so the
			// keys match the player's view.
			transform.position += transform.right * PointerMoveSpeed * Time.deltaTime;
		}
		if (Input.GetKey(KeyCode.RightArrow))
		{
			transform.position -= transform.right * PointerMoveSpeed * Time.deltaTime;
		}
	
		if (Input.GetKey(KeyCode.UpArrow))
		{
			transform.position -= transform.forward * PointerMoveSpeed * Time.deltaTime;
		}
		if (Input.GetKey(KeyCode.DownArrow))
		{
			transform.position += transform.forward * PointerMoveSpeed * Time.deltaTime;
		}

		if (Input.GetKey(KeyCode.RightAlt))
		{
			transform.position += Vector3.up * PointerMoveSpeed * Time.deltaTime;
		}
		if (Input.GetKey(KeyCode.RightControl))
		{
			transform.position += Vector3.down * PointerMoveSpeed * Time.deltaTime;
		}
		
		if (Input.GetKeyDown(KeyCode.K))
		{
			FixateOnPlayer();
		}
	}

	private void ToggleMeshesInScene()
	{
		if (Input.GetKeyDown(KeyCode.L))
		{
			// The box is axis-aligned and matches the marker's full scale: half-extents are half
			// the local scale.
			var overlappedColliders = Physics.OverlapBox(transform.position, transform.localScale / 2);
			for (int i = 0; i < overlappedColliders.Length; i++)
			{
				// Trigger colliders are ignored, so invisible volumes are not toggled.
				if (overlappedColliders[i].isTrigger == false) // To not allow overlapping and toggling stuff we don't want
				{
					var parentSelectable = overlappedColliders[i].transform.parent;
					var hasSelectableParent = parentSelectable != null;
					Transform followTarget = null;
					if (hasSelectableParent)
					{
						// Check if has selection base. If not then don't use parent
						var selectionBase = parentSelectable.GetComponent<SelectionBase>();
						var parentSelectionBase = selectionBase != null;
						// When the parent has a SelectionBase, the whole parent hierarchy is
						// toggled; otherwise only the hit object and its children are toggled.
						followTarget = parentSelectionBase ? parentSelectable : overlappedColliders[i].transform;
					}
					else
					{
						followTarget = overlappedColliders[i].transform;
					}
					
					var children = followTarget.GetComponentsInChildren<MeshRenderer>();
					for (int j = 0; j < children.Length; j++)
					{
						// Each renderer is flipped, so two hit colliders under one SelectionBase
						// parent flip it twice, and it ends up as it started.
						children[j].enabled = !children[j].enabled;
					}
				}
			}
		}
	}
}
