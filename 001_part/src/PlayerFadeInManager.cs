using UnityEngine;

//Fades the screen back in after a scene has been loaded manually.
public class PlayerFadeInManager : MonoBehaviour
{
    public void FadeIn(Loading_RootManager loadingRootManager)
    {
        CustomDebug.Log("Fading in after loading " + loadingRootManager.name, DebugType.SceneLoading, this);
        ScreenFade screenFade = Player_Manager.Instance.Common.MenuManager.ScreenFade;
        screenFade.Fade(screenFade.StandardFadeIn);
    }
}
