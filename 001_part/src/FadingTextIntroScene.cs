/*
 * Runs a title screen that waits 1.5 seconds, then pulses a "press any button" prompt while
 * switching between showing the menu GUI and playing a background video. Update drives two
 * separate processes. VideoPlayLoop counts idle time, and StartVideo and PauseVideo move the video
 * camera in front of or behind the GUI. UpdateColors runs only after a key is pressed. It fades in
 * two phases: first the background over the title texts, then the logo. When the logo is fully
 * shown, it loads the next scene by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using System.Collections.Generic;

public class FadingTextIntroScene : MonoBehaviour
{
    [Header( "Index of the scene to load after the splash screen is done." )]
    public int SceneToLoad = 1;

    [Header( "GUI Elements" )]
    public Text PressAnyButtonText;
    public Image Background;
    public Image Logo;
    public Text TitleText;
    public Text VersionText;
    public Image GARLATO_CornerLogo;
    /// <summary>
    /// Only the alpha of these two colors matters: UpdateColors lerps between them and applies just
    /// c.a to the GUI elements.
    /// </summary>
    public Color StartColorAlpha;
    public Color EndColorAlpha;

    [Header( "Additional Video" )]
    public GameObject LorviZaSoundLogo;
    public AudioSource AudioToFadeOut;
    public VideoPlayer Video;
    public List<GameObject> GUIElementsToTurnOffWhilePlayingVideo;
    #region PressAnyButtonVariables
    [Header( "Press Any Button Variables" )]
    public float PressAnyButtonFadeSpeed = 3f;
    #endregion
    #region ArtificialVideoFading

    /// <summary>
    /// Volume drop per second; starting from full volume 1.0 at 0.2 per second, the audio reaches 0
    /// after 5 seconds.
    /// </summary>
    public float AudioFadeSpeed = 0.2f;
    /// <summary>
    /// Used twice: as the idle time before a clip starts and as the play time before PauseVideo is
    /// invoked, so with 16 the screen alternates 16 s of GUI and 16 s of video.
    /// </summary>
    public float TimeBetweenVideoClips = 16f;
    /// <summary>
    /// Seconds per fade phase; _colorTimer advances by deltaTime divided by this, so with 2 each
    /// pass from 0 to 1 takes 2 seconds.
    /// </summary>
    public float LogoFadeInDuration = 2f;

    private float _videoTimer = 0f;
    private bool _videoIsPlaying = false;
    private Camera _videoCamera;
    #endregion

    /// <summary>
    /// Lerp factor for UpdateColors; Color.Lerp clamps it to 0..1, so the -0.5 reset after the
    /// background phase acts as a hold before the logo fade.
    /// </summary>
    private float _colorTimer = 0;

    private bool _hasPressedAButton = false;
    private float _startDelay = 0;

    #region Condition whether to end the intro screen
    private bool _backgroundFinished = false;
    private bool _textFinished = false;
    private bool _logoFinished = false;
    #endregion

    #region Intro
    /*Initialization*/
    private void Start( )
    {
        Cursor.visible = false;
        // Forced to 1 so the deltaTime-based timers and fades actually advance in this scene.
        Time.timeScale = 1f;
        // The VideoPlayer's GameObject must also carry a Camera; its depth decides whether the
        // video draws over the GUI.
        _videoCamera = Video.GetComponent<Camera>( );

        // Formats to four decimals, e.g. 1.2 becomes "v. 1.2000".
        VersionText.text = "v. " + BuildManager.CURRENT_VERSION.ToString( "0.0000" );
        // Puts the video into its idle state: GUI shown, video camera behind, playback paused,
        // timer at zero.
        PauseVideo( );
    }

    /*Frame updates*/
    private void Update( )
    {
        // For the first 1.5 seconds nothing runs, including key detection and the video timer.
        if ( _startDelay < 1.5f )
        {
            _startDelay += Time.deltaTime;
            return;
        }

        // Called before the key check so the video cycle keeps running after a key is pressed.
        VideoPlayLoop( );

        if ( Input.anyKeyDown )
            _hasPressedAButton = true;

        if ( !_hasPressedAButton )
        {
            // Alpha (sin(t*speed)+1)/2 swings between 0 and 1; at speed 3 one full pulse lasts
            // about 2.1 seconds.
            PressAnyButtonText.color = new Color( PressAnyButtonText.color.r , PressAnyButtonText.color.g , PressAnyButtonText.color.b , ( Mathf.Sin( Time.time * PressAnyButtonFadeSpeed ) + 1 ) / 2 );
            return;
        }

        if ( _hasPressedAButton )
        {
            UpdateColors( );
        }
    }
    #endregion

    private void VideoPlayLoop( )
    {
        if ( !_videoIsPlaying )
        {
            _videoTimer += Time.deltaTime;

            if ( _videoTimer > TimeBetweenVideoClips )
            {
                StartVideo( );
                return;
            }
        }
    }

    private void StartVideo( )
    {
        for ( int i = 0; i < GUIElementsToTurnOffWhilePlayingVideo.Count; i++ )
        {
            GUIElementsToTurnOffWhilePlayingVideo[i].SetActive( false );
        }

        Video.Play( );
        // Depth 1 makes this camera render after cameras of lower depth, so the video draws over
        // them; PauseVideo puts it back to -1.
        _videoCamera.depth = 1;
        _videoIsPlaying = true;

        // PauseVideo is called by name after TimeBetweenVideoClips seconds and resets _videoTimer,
        // so the next clip starts a full interval later.
        Invoke( "PauseVideo" , TimeBetweenVideoClips );
    }

    private void PauseVideo( )
    {
        for ( int i = 0; i < GUIElementsToTurnOffWhilePlayingVideo.Count; i++ )
        {
            GUIElementsToTurnOffWhilePlayingVideo[i].SetActive( true );
        }

        _videoCamera.depth = -1;
        Video.Pause( );
        _videoTimer = 0f;
        _videoIsPlaying = false;
    }

    private void UpdateColors( )
    {
        Color c = Color.Lerp( StartColorAlpha , EndColorAlpha , _colorTimer );

        /*Increment the coloring timer*/
        if ( _colorTimer < 1 )
        {
            // With LogoFadeInDuration 2 at 60 fps this adds about 0.0083 per frame; once the timer
            // passes 1 it stops growing until reset.
            _colorTimer += Time.deltaTime / LogoFadeInDuration;
        }

        // The audio fades every frame after a key press, clamped at 0, regardless of which fade
        // phase is active.
        AudioToFadeOut.volume = Mathf.Max( 0, AudioToFadeOut.volume - Time.deltaTime * AudioFadeSpeed );

        /*Fade out the text and background*/
        if ( !_backgroundFinished ) /*For some reason the scene ends early if this condition is not here*/
        {
            // Background alpha follows c.a while the title, version and corner logo use 1 - c.a,
            // so one fades in as the others fade out.
            Background.color = new Color( Background.color.r , Background.color.g , Background.color.b , c.a );
            TitleText.color = new Color( TitleText.color.r, TitleText.color.g, TitleText.color.b, 1 - c.a );
            VersionText.color = new Color( VersionText.color.r, VersionText.color.g, VersionText.color.b, 1 - c.a );
            GARLATO_CornerLogo.color = new Color( GARLATO_CornerLogo.color.r , GARLATO_CornerLogo.color.g , GARLATO_CornerLogo.color.b , 1 - c.a );

            if ( _colorTimer > 1 )
            {
                _backgroundFinished = true;
                // Snaps to exact end values because c was computed at the top of the method,
                // before the timer passed 1, and is one step behind.
                Background.color = new Color( Background.color.r , Background.color.g , Background.color.b , 1 );
                TitleText.color = new Color( TitleText.color.r, TitleText.color.g, TitleText.color.b, 0 );
                VersionText.color = new Color( VersionText.color.r, VersionText.color.g, VersionText.color.b, 0 );
                GARLATO_CornerLogo.color = new Color( GARLATO_CornerLogo.color.r , GARLATO_CornerLogo.color.g , GARLATO_CornerLogo.color.b , 0 );

                // A negative start gives a hold: at 2 s per unit the logo stays at the start alpha
                // for 1 s, then fades for 2 s.
                _colorTimer = -.5f;

                // The sound logo object is switched on at the moment the background phase ends.
                LorviZaSoundLogo.SetActive( true );
            }
        }
        else if ( !_logoFinished )
        {
            /*Fade in the logo*/
            Logo.color = new Color( Logo.color.r , Logo.color.g , Logo.color.b , c.a );

            if ( _colorTimer > 1 )
            {
                _logoFinished = true;
                Logo.color = new Color( Logo.color.r , Logo.color.g , Logo.color.b , 1 );
                // Loads by build index; _logoFinished keeps this branch from running again on
                // later frames.
                SceneManager.LoadScene(SceneToLoad);
            }
        }
    }
}
