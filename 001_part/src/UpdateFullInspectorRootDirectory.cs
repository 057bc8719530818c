/*
 * Points FullInspector's settings at its asset folder when Process runs.
 */
using FullInspector;
using UnityEngine;

public class UpdateFullInspectorRootDirectory : fiSettingsProcessor
{
	public void Process ()
	{
        fiSettings.RootDirectory = "Assets/FullInspector2/";
    }
}
