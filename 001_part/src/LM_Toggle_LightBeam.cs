/*
 * Mirrors CrystalBall.Active onto its mechanics each frame.
 */
using UnityEngine;
using FullInspector;

public class LM_Toggle_LightBeam : LM_Toggle_Abstract
{
	[InspectorDivider]
	public CrystalBall CrystalBall;
	
	private void Start ()
	{
		
	}
	
	private void Update ()
	{
		if(CrystalBall.Active)
		{
			Activate();
		}
		else
		{
			Deactivate();
		}
	}
}
