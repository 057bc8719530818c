/*
 * Adds frame time to a timer each frame and, once it reaches TimeToLoad seconds, loads the scene
 * at build index SceneToLoad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AutoLoadScene : MonoBehaviour
{
    public float TimeToLoad;
    public int SceneToLoad;

    float _timer = 0f;

    void Update()
    {
        _timer += Time.deltaTime;

        if (_timer >= TimeToLoad)
        {
            SceneManager.LoadScene(SceneToLoad);
        }
    }
}
