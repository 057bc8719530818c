/*
 * Loads a scene in the background with activation held back, then activates it on request.
 * LoadNextScene polls until the load reaches 0.9 and waits for any loading fade, then raises
 * OnSceneHasBeenLoaded. ActivateNextScene raises OnBeforeActivatingScene, lets Unity finish the
 * activation, clears the operation and raises OnSceneHasBeenActivated. LoadNextScene must run
 * first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading_AsyncSceneLoader : MonoBehaviour
{
	public delegate void SceneLoadedAsync(string scene);

	public AsyncOperation AsyncLoadOperation { get; private set; }

	public bool SceneLoaded90Percent
	{
		get
		{
			if (AsyncLoadOperation != null)
			{
				// Unity holds progress at 0.9 while allowSceneActivation is false, so 0.9 means
				// loaded and waiting for activation.
				return AsyncLoadOperation.progress >= 0.9f;
			}
			return false;
		}
	}

	public string SceneToLoad { get; private set; }

	public static event SceneLoadedAsync OnSceneHasBeenLoaded;

	public static event SceneLoadedAsync OnBeforeActivatingScene;

	public static event SceneLoadedAsync OnSceneHasBeenActivated;

	public void CancelAsyncOperation()
	{
		AsyncLoadOperation = null;
	}

	public void LoadNextScene(string scene)
	{
		StartCoroutine(LoadSceneCoroutine(scene));
	}

	public void ActivateNextScene()
	{
		if (Loading_AsyncSceneLoader.OnBeforeActivatingScene != null)
		{
			Loading_AsyncSceneLoader.OnBeforeActivatingScene(SceneToLoad);
		}
		StartCoroutine(ActivateSceneCoroutine());
	}

	private IEnumerator LoadSceneCoroutine(string scene)
	{
		SceneToLoad = scene;
		float waitDelay = 2f;
		AsyncLoadOperation = SceneManager.LoadSceneAsync(scene);
		if (AsyncLoadOperation == null)
		{
			Debug.LogError("ERROR. _asyncLoadOperation is null", this);
			yield break;
		}
		AsyncLoadOperation.allowSceneActivation = false;
		while (!SceneLoaded90Percent)
		{
			// Polled every 2 seconds, so the loaded event can come up to 2 seconds after the load
			// reaches 0.9.
			yield return new WaitForSeconds(waitDelay);
		}
		while (Loading_RootManager.CurrentlyFading())
		{
			yield return null;
		}
		CustomDebug.Log(SceneToLoad + " has been loaded into memory", DebugType.SceneLoading, null);
		if (Loading_AsyncSceneLoader.OnSceneHasBeenLoaded != null)
		{
			Loading_AsyncSceneLoader.OnSceneHasBeenLoaded(SceneToLoad);
		}
	}

	private IEnumerator ActivateSceneCoroutine()
	{
		// Requires a prior LoadNextScene, because AsyncLoadOperation is used here directly.
		AsyncLoadOperation.allowSceneActivation = true;
		while (AsyncLoadOperation == null || !AsyncLoadOperation.isDone)
		{
			yield return null;
		}
		AsyncLoadOperation.allowSceneActivation = false;
		// Cleared so that SceneLoaded90Percent reads false until the next load starts.
		AsyncLoadOperation = null;
		CustomDebug.Log(SceneToLoad + " has been activated", DebugType.SceneLoading, null);
		CustomDebug.ReportEvent(PerformanceEventType.SceneLoadingEnd);
		if (Loading_AsyncSceneLoader.OnSceneHasBeenActivated != null)
		{
			Loading_AsyncSceneLoader.OnSceneHasBeenActivated(SceneToLoad);
		}
	}
}
