/*
 * Marks where the connection hall lands in a newly loaded scene, and spawns its particle boxes
 * once. SnapToAnchor moves the given transform onto this anchor, turns the player's velocity to
 * match and moves the transform into the anchor's scene. The anchor then destroys itself; it also
 * does so when a scene is loaded manually from the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading_ConnectionHallAnchor : MonoBehaviour
{
	public List<ParticleSpawnerBox> MyParticleSpawnerBoxes;

	private bool _hasSpawnedParticles;

	public Checkpoint MyCheckpoint => GetComponentInChildren<Checkpoint>();

	private void OnEnable()
	{
		if (!_hasSpawnedParticles)
		{
			SpawnParticles();
		}
		GameplayChanger.OnLoadingSceneManuallyFromList += DestroyMe;
	}

	private void OnDisable()
	{
		GameplayChanger.OnLoadingSceneManuallyFromList -= DestroyMe;
	}

	private void DisableAllChildren()
	{
		foreach (Transform child in base.transform)
		{
			child.gameObject.SetActive(value: false);
		}
	}

	public void SnapToAnchor(Transform transformToSnap)
	{
		base.transform.parent = null;
		DisableAllChildren();
		// Runs before the position and rotation below are overwritten, so it still reads the
		// hall's old rotation.
		MaintainPlayerMomentumInNewScene(transformToSnap, base.transform);
		// MoveGameObjectToScene only accepts root objects, so the transform is unparented first.
		transformToSnap.parent = null;
		transformToSnap.position = base.transform.position;
		transformToSnap.rotation = base.transform.rotation;
		SceneManager.MoveGameObjectToScene(transformToSnap.gameObject, base.gameObject.scene);
		if (!_hasSpawnedParticles)
		{
			SpawnParticles();
		}
		DestroyMe();
	}

	private void MaintainPlayerMomentumInNewScene(Transform before, Transform after)
	{
		// Example: an old rotation of identity and an anchor turned 90° about Y give a 90° Y turn.
		// A velocity of (0,0,5) becomes (5,0,0), so the player keeps moving the same way relative
		// to the hall.
		Quaternion rotationChange = Quaternion.Inverse(before.rotation) * after.rotation;
		Player_Manager.Instance.Common.PlayerRigidbody.velocity = rotationChange * Player_Manager.Instance.Common.PlayerRigidbody.velocity;
	}

	private void DestroyMe()
	{
		Object.Destroy(base.gameObject);
	}

	private void SpawnParticles()
	{
		if (!_hasSpawnedParticles && MyParticleSpawnerBoxes.Count > 0)
		{
			for (int i = 0; i < MyParticleSpawnerBoxes.Count; i++)
			{
				MyParticleSpawnerBoxes[i].InstantiateParticles();
			}
			_hasSpawnedParticles = true;
		}
	}
}
