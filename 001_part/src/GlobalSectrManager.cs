/*
 * Gives its GameObject the GLOBAL_SECTR_MANAGER tag on Awake.
 */
using UnityEngine;

public class GlobalSectrManager : MonoBehaviour
{
	private void Awake()
	{
		base.gameObject.tag = LayerManager.GLOBAL_SECTR_MANAGER;
	}
}
