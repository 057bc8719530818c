/*
 * Collects every object that implements IPreAwake and calls their PreAwake methods, either all at
 * once or with frames between calls, timing each run. The two inspector buttons empty the same
 * stack, so after one run the other finds nothing until FindAllPreAwakes refills it.
 */
using System.Collections;
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

public class SceneCacheManager : BaseBehavior
{
	public Stack<IPreAwake> PreAwakeStack = new Stack<IPreAwake>();
	public int FrameDelay = 5;

	[InspectorButton]
	public void FindAllPreAwakes()
	{
		// The stack pops in reverse order of discovery, so the last object found is called first.
		PreAwakeStack.Clear();
		foreach (var preAwake in StaticHelperClass.FindAllInterfacesOfType<IPreAwake>())
		{
			PreAwakeStack.Push(preAwake);
		}
		Debug.Log($"Found {PreAwakeStack.Count} IPreAwakes");
	}

	private void Start()
	{
		
	}
	
	[InspectorButton]
	public void CallStackLoopEachFrame()
	{
		StartCoroutine(RunStackLoop(FrameDelay));
	}

	[InspectorButton]
	public void CallAllStackLoops()
	{
		var watch = new System.Diagnostics.Stopwatch();
		watch.Start();
		
		while (PreAwakeStack.Count > 0)
		{
			// The current frame number is passed as the argument, and the returned bool is
			// ignored.
			PreAwakeStack.Pop().PreAwake(Time.frameCount);
		}
		
		watch.Stop();
		Debug.Log($"------------- Called all stack loop at the same time. Took {watch.ElapsedMilliseconds} ms", this);
	}

	IEnumerator RunStackLoop(int frameDelay)
	{
		var watch = new System.Diagnostics.Stopwatch();
		watch.Start();
		while (PreAwakeStack.Count > 0)
		{
			PreAwakeStack.Pop().PreAwake(Time.frameCount);
			// With a FrameDelay of 5, five frames pass between calls; with 0 or less, all calls
			// happen in the same frame.
			for (int i = 0; i < frameDelay; i++)
			{
				yield return null;
			}
		}
		
		watch.Stop();
		Debug.Log($"------------ Called stack loop each frame. Took {watch.ElapsedMilliseconds} ms", this);
	}
}
