/*
 * Runs the intro screen camera. When the player manager's late start fires, it keeps this object
 * alive across scene loads and sets the player to Player_State_Useless. PlayTheGame turns the
 * camera off and hands launch to the Steam manager. Each frame drops the keep-alive once the
 * particles stop, and each rendered frame passes through the material.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class IntroScreenManager : MonoBehaviour
{
    public Camera Cam;
    public ParticleSystem ShadowDeathParticles;

    public Material ShadowDeathMat;

    private float _dissolutionLevel = 1f;
    private bool _isDontDestroyOnLoad;

    private void OnEnable()
    {
        Player_Manager.OnLateStart += Initialize;
    }

    private void OnDisable()
    {
        Player_Manager.OnLateStart -= Initialize;
    }

    private void Initialize()
    {
        ToggleDontDestroyOnLoad(true);
        Player_Manager.Instance.SetState(typeof(Player_State_Useless));
    }

    public void PlayTheGame()
    {
        Cam.enabled = false;
        Player_Manager.Instance.Common.SteamManager.LaunchTheGameViaSteam();
    }

    private void Update()
    {
        // The flag check means RemoveDontDestroyOnLoad runs only once per Initialize.
        if (_isDontDestroyOnLoad && ShadowDeathParticles.isStopped)
        {
            ToggleDontDestroyOnLoad(false);
        }
    }

    private void ToggleDontDestroyOnLoad(bool dontDestroyOnLoad)
    {
        _isDontDestroyOnLoad = dontDestroyOnLoad;
        if (dontDestroyOnLoad)
        {
            StaticHelperClass.SetDontDestroyOnLoad(gameObject);
        }
        else
        {
            StaticHelperClass.RemoveDontDestroyOnLoad(gameObject);
        }

    }

    private void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        if (ShadowDeathMat != null)
        {
            // _dissolutionLevel starts at 1 and nothing in this class changes it.
            ShadowDeathMat.SetFloat("_Level", _dissolutionLevel);
            Graphics.Blit(src, dst, ShadowDeathMat);
        }
    }
}
