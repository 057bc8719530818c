/*
 * Collects gameplay statistics for analytics and play-test logs, kept in static counters, timers
 * and timestamps that other code reads through static properties. Most of these values change
 * through the event handlers subscribed in OnEnable. Most handlers raise a per-level counter and a
 * running total together, and stamp Time.time for a matching time-since property. Per-level values
 * are zeroed when the next scene is about to activate or a scene is loaded manually, and the
 * totals are also zeroed when the title screen opens. When test logging is on in a build, a
 * level's row is written just before its counters are cleared, and the file is completed in
 * OnDisable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine;

public class EventLogManager : MonoBehaviour
{
    /// <summary>
    /// Both timers grow by Time.deltaTime in Update only while the title screen is not showing.
    /// TimeInLevel is zeroed on each level reset, and TotalTimeInGame only on a global reset.
    /// </summary>
    public static float TimeInLevel { get; private set; }
    public static float TotalTimeInGame { get; private set; }

    public static int DeathsInLevel { get; private set; }
    public static int TotalDeaths { get; private set; }

    private static float _deathTimeStamp;
    /// <summary>
    /// The stamp is zeroed on level reset, so until the first death the value equals Time.time. For
    /// example, a stamp of 0 at Time.time 120 gives 120 seconds. Abs keeps the result non-negative.
    /// </summary>
    public static float TimeSinceLastDeath => Mathf.Abs(_deathTimeStamp - Time.time);

    private float _frustrationTimer;
    private const float DEATH_FRUSTRATION_ADDER = 25f;
    private const float DEATH_FRUSTRATION_THRESHOLD = 70f;
    private bool _fastShadowSinkEnabled;

    private static float _voTimeStamp;
    private static float _currentAudioLogDuration;

    /// <summary>
    /// Counts from the moment the last voice line should have ended, so the value is negative while
    /// that line is still playing. For an 8 second line started at 100, it gives -4 at Time.time
    /// 104 and 2 at 110.
    /// </summary>
    public static float TimeSinceLastVOCompleted => Time.time - (_voTimeStamp + _currentAudioLogDuration);
    /// <summary>
    /// Gives the audio log player's state as a number: 1 while it reports Playing and 0 otherwise.
    /// It is read through the Player_Manager singleton on every access.
    /// </summary>
    public static float VOCurrentlyActive
    {
        get
        {
            if(Player_Manager.Instance.Common.AudioLogManager.CurrentPlayStatus == AudioLogManager.PlayingStatus.Playing)
                return 1.0f;

            return 0.0f;
        }
    }

    public static string RecentVOPlayed
    {
        get;
        private set;
    }

    /// <summary>
    /// Only IncreaseVOsTriggeredInLevel raises this count; VOStartedPlaying records the line but
    /// does not count it.
    /// </summary>
    public static int NumberOfVOsTriggeredInLevel
    {
        get;
        private set;
    }

    /// <summary>
    /// Set to 1 on any frame with input; otherwise it decays per second by the rate below and stops
    /// at 0.
    /// </summary>
    public static float PlayerActivity
    {
        get;
        private set;
    }
    /// <summary>
    /// At 0.1 per second, activity falls from 1 to 0 after 10 seconds without input.
    /// </summary>
    private const float _playerActivityDecreaser = 0.1f;

    public static int LevelJumpCount
    {
        get;
        private set;
    }

    public static int TotalJumpCount
    {
        get;
        private set;
    }

    private static float _jumpTimeStamp;
    public static float TimeSinceLastJumped => Mathf.Abs(_jumpTimeStamp - Time.time);

    public static int LevelButtonPushCount
    {
        get;
        private set;
    }

    public static int TotalButtonPushCount
    {
        get;
        private set;
    }

    private static float _buttonPushTimeStamp;
    public static float TimeSinceButtonPushed => Mathf.Abs(_buttonPushTimeStamp - Time.time);

    /// <summary>
    /// Unlike the other counters, the two lamp counts have public setters, so code other than
    /// PickedUpPortable can change them directly.
    /// </summary>
    public static int LevelPortableLampPickupCount
    {
        get;
        set;
    }

    public static int TotalPortableLampPickupCount
    {
        get;
        set;
    }

    /// <summary>
    /// Forwarded from CrystalBall; neither reset method here clears it.
    /// </summary>
    public static int MothersConnected => CrystalBall.HighestMotherCount;

    #region Light Sensors
    //Activate
    public static int LevelLightSensorsActivatedCount
    {
        get;
        private set;
    }

    public static int TotalLightSensorsActivatedCount
    {
        get;
        private set;
    }

    private static float _lightSensorActivatedTimeStamp;
    public static float TimeSinceLightSensorActivated => Mathf.Abs(_lightSensorActivatedTimeStamp - Time.time);

    //Deactivate
    public static int LevelLightSensorsDeactivatedCount
    {
        get;
        private set;
    }

    public static int TotalLightSensorsDeactivatedCount
    {
        get;
        private set;
    }

    private static float _lightSensorDeactivatedTimeStamp;
    public static float TimeSinceLightSensorDeactivated => Mathf.Abs(_lightSensorDeactivatedTimeStamp - Time.time);

    //Toggled
    public static int LevelLightSensorsToggledCount
    {
        get;
        private set;
    }

    public static int TotalLightSensorsToggledCount
    {
        get;
        private set;
    }

    private static float _lightSensorToggledTimeStamp;
    public static float TimeSinceLightSensorToggled => Mathf.Abs(_lightSensorToggledTimeStamp - Time.time);
    #endregion //Light Sensors

    #region Light Beams
    public static int LevelLightBeamsCreatedCount
    { get; private set; }

    public static int TotalLightBeamsCreatedCount
    { get; private set; }

    private static float _lightBeamCreatedTimeStamp;
    public static float TimeSinceLightBeamCreated => Mathf.Abs(_lightBeamCreatedTimeStamp - Time.time);
    #endregion

    #region Monobehavior functions
    /// <summary>
    /// Every subscription here has a matching removal in OnDisable. Adding an event means updating
    /// both places, or the handlers stay attached to the static events after the manager is
    /// disabled.
    /// </summary>
    void OnEnable()
    {
        AudioLogManager.OnAudioLogBegin += VOStartedPlaying;
        Player_Behavior_Respawn.OnDying += DeathTriggered;
        Player_Behavior_TriggerInteract.OnTriggerInteract += ButtonInteractTriggered;

        LM_Toggle_LightActivation.OnLightSensorActivated += LightSensorActivated;
        LM_Toggle_LightActivation.OnLightSensorDeactivated += LightSensorDeactivated;
        LM_Toggle_LightActivation.OnLightSensorToggled += LightSensorToggled;

        CrystalBall.OnLightBeamCreated += LightBeamCreated;

        Loading_ConnectionHallManager.OnBeforeActivatingNextScene += ResetAllLevelData;
        Player_Behavior_StandardJump.OnPlayerJump += PlayerJumped;
        Player_Transition_PickUpObject.OnPortablePickup += PickedUpPortable;

        // Multicast delegates run in subscription order. On a manual load, the level counters are
        // cleared first and the voice timing reset runs after.
        GameplayChanger.OnLoadingSceneManuallyFromList += ResetAllLevelData;
        GameplayChanger.OnLoadingSceneManuallyFromList += ResetPlayerDataOnManualLevelLoad;

        // A return to the title screen clears the totals as well as the level values.
        MenuManager.OnTitleScreenActivated += this.ResetAllGlobalData;
    }

    void OnDisable()
    {
        AudioLogManager.OnAudioLogBegin -= VOStartedPlaying;
        Player_Behavior_Respawn.OnDying -= DeathTriggered;
        Player_Behavior_TriggerInteract.OnTriggerInteract -= ButtonInteractTriggered;

        LM_Toggle_LightActivation.OnLightSensorActivated -= LightSensorActivated;
        LM_Toggle_LightActivation.OnLightSensorDeactivated -= LightSensorDeactivated;
        LM_Toggle_LightActivation.OnLightSensorToggled -= LightSensorToggled;

        CrystalBall.OnLightBeamCreated -= LightBeamCreated;
        Loading_ConnectionHallManager.OnBeforeActivatingNextScene -= ResetAllLevelData;

        Player_Behavior_StandardJump.OnPlayerJump -= PlayerJumped;
        Player_Transition_PickUpObject.OnPortablePickup -= PickedUpPortable;
        GameplayChanger.OnLoadingSceneManuallyFromList -= ResetAllLevelData;
        GameplayChanger.OnLoadingSceneManuallyFromList -= ResetPlayerDataOnManualLevelLoad;

        MenuManager.OnTitleScreenActivated -= this.ResetAllGlobalData;

        // The test log is completed only in a built player with test logging on. The file is
        // rewritten with its header and footer, and then the debug log is written out.
        if ( !UnityEngine.Application.isEditor )
        {
            if ( !_writeTestLogs )
                return;

            FinalizeTestLogFile();
            CustomDebug.WriteDebugLogToFile();
        }
    }

    private void Start()
    {
        // Writes the header row at the start of a build session; AppendToTestLogFile does nothing
        // unless test logging is on.
        if ( !UnityEngine.Application.isEditor )
        {
            AppendToTestLogFile( PuzzleCompletedHeaderLog() + "\n\n" );
        }
    }

    //Update counters
    void Update()
    {
        // Skipping the title screen keeps menu time out of both timers and stops activity from
        // being updated while in menus.
        if (!MenuManager.IN_TITLE_SCREEN )
        {
            TotalTimeInGame += Time.deltaTime;
            TimeInLevel += Time.deltaTime;
            CalculatePlayerActivity();
        }
    }
    #endregion //Monobehavior

    #region Scene logging
    //Scene Name
    //Seconds in Scene - float2string
    //Deaths
    //VO's played
    //Jumps
    //Levers pressed
    private static readonly bool _writeTestLogs = false;

    /// <summary>
    /// Event and parameter keys for the custom analytics event; they match the column names of the
    /// test log header.
    /// </summary>
    private const string PUZZLE_COMPLETED = "PuzzleCompleted";
    private const string PUZZLE_NAME = "PuzzleName";
    private const string TIME_IN_PUZZLE = "TimeInPuzzle";
    private const string DEATHS_IN_PUZZLE = "DeathsInPuzzle";
    private const string VOS_TRIGGERED_IN_PUZZLE = "VOsTriggeredInPuzzle";
    private const string JUMPS_IN_PUZZLE = "JumpsInPuzzle";
    private const string BUTTONS_PUSHED_IN_PUZZLE = "ButtonsPushedInPuzzle";

    /// <summary>
    /// Sends one custom analytics event with the active scene name and the current per-level
    /// counters. ResetAllLevelData calls it before zeroing anything, so the data describes the
    /// level just finished.
    /// </summary>
    static void LogToUnityAnalytics( )
    {
        if ( !_writeTestLogs )
            return;

        var eventName = PUZZLE_COMPLETED;

        var eventData = new Dictionary<string, object>
        {
            { PUZZLE_NAME, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name },
            { TIME_IN_PUZZLE, TimeInLevel },
            { DEATHS_IN_PUZZLE, DeathsInLevel },
            { VOS_TRIGGERED_IN_PUZZLE, NumberOfVOsTriggeredInLevel },
            { JUMPS_IN_PUZZLE, LevelJumpCount },
            { BUTTONS_PUSHED_IN_PUZZLE, LevelButtonPushCount },
        };

        AnalyticsEvent.Custom( eventName, eventData );

        CustomDebug.Log("Unity Analytics - PuzzleCompleted", DebugType.Logging);
    }

    #region HeaderSet 1
    public string PuzzleCompletedHeaderLog( )
    {
        // The column order must stay in step with PuzzleCompletedLog, because the two form one
        // semicolon-separated table.
        return string.Format( "PuzzleName; TimeInPuzzle; DeathsInPuzzle; VOsTriggeredInPuzzle; JumpsInPuzzle; ButtonsPushedInPuzzle" );
    }

    public string PuzzleCompletedLog()
    {
        // TimeInLevel is rounded to whole seconds by the "0" format, so 83.6 becomes 84; the other
        // fields are the raw counts.
        return string.Format( "{0}; {1}; {2}; {3}; {4}; {5}",
           UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, TimeInLevel.ToString("0"), DeathsInLevel, NumberOfVOsTriggeredInLevel, LevelJumpCount, LevelButtonPushCount  );
    }
    #endregion //HeaderSet 1

    #region Level data reset
    /// <summary>
    /// Resets script variables that need to survive manual level loading
    /// </summary>
    private void ResetPlayerDataOnManualLevelLoad()
    {
        // With the stamp set to now and the duration set to 0, TimeSinceLastVOCompleted starts
        // again from 0 after a manual load.
        _voTimeStamp = Time.time;
        _currentAudioLogDuration = 0f;
    }

    /// <summary>
    /// The two overloads let the same reset attach to events whose delegates do or do not pass a
    /// scene name.
    /// </summary>
    private void ResetAllLevelData() { ResetAllLevelData(""); }
    /// <summary>
    /// Reset all level stats.
    /// </summary>
    private void ResetAllLevelData(string sceneActivated)
    {
        // Logging runs before any field is zeroed; moving it below the resets would record zeros.
        if (!UnityEngine.Application.isEditor  )
        {
            if ( _writeTestLogs )
            {
                LogToUnityAnalytics( );
                AppendToTestLogFile( PuzzleCompletedLog() );
            }
        }

        TimeInLevel = 0; //Reset level time.

        DeathsInLevel = 0;
        // Zeroed stamps make the matching time-since properties count from time 0 until the next
        // event of that kind.
        _deathTimeStamp = 0;

        RecentVOPlayed = "";
        NumberOfVOsTriggeredInLevel = 0;

        PlayerActivity = 0;

        LevelJumpCount = 0;
        _jumpTimeStamp = 0;

        LevelButtonPushCount = 0;
        _buttonPushTimeStamp = 0;

        LevelPortableLampPickupCount = 0;

        LevelLightSensorsActivatedCount = 0;
        LevelLightSensorsDeactivatedCount = 0;
        LevelLightSensorsToggledCount = 0;

        LevelLightBeamsCreatedCount = 0;
        _lightBeamCreatedTimeStamp = 0;
    }

    public void ResetAllGlobalData()
    {
        // Level values are cleared first, which in a build with test logging also writes the
        // current level's row.
        ResetAllLevelData("");

        TotalTimeInGame = 0;
        TotalDeaths = 0;

        TotalButtonPushCount = 0;
        TotalJumpCount = 0;

        TotalLightBeamsCreatedCount = 0;
        TotalLightSensorsActivatedCount = 0;
        TotalLightSensorsDeactivatedCount = 0;
        TotalLightSensorsToggledCount = 0;

        TotalPortableLampPickupCount = 0;
    }
    #endregion //Level data reset

    #endregion //Scene logging

    private void PlayerFrustrationFromDyingRepeatedly()
    {
        _frustrationTimer = Mathf.Max(_frustrationTimer - Time.deltaTime, 0);

        if (_fastShadowSinkEnabled == false && _frustrationTimer >= DEATH_FRUSTRATION_THRESHOLD)
        {
            _fastShadowSinkEnabled = true;
        }
        else if(_fastShadowSinkEnabled == true && _frustrationTimer <= 0)
        {
            _fastShadowSinkEnabled = false;
        }
    }

    /// <summary>
    /// Checks PlayerInput for any key presses.
    /// </summary>
    private void CalculatePlayerActivity()
    {
        // GetAnyInput is polled on every frame outside the title screen, from Update.
        if (Player_Manager.Instance.Common.PlayerInput.GetAnyInput())
        {
            PlayerActivity = 1;
        }
        else
        {
            // For example, at activity 0.8 and a 0.02 second frame, the value drops by 0.002 to
            // 0.798.
            PlayerActivity = Math.Max(PlayerActivity - (_playerActivityDecreaser * Time.deltaTime),0);
        }
    }

    #region Log Event Handling
    private void DeathTriggered()
    {
        // Level and total counters move together here, but they are cleared by separate resets.
        DeathsInLevel++;
        TotalDeaths++;
        _deathTimeStamp = Time.time;
    }

    private void VOStartedPlaying(float currentTime, AudioLog audioLog, float audioLogDuration)
    {
        // The start time and length let TimeSinceLastVOCompleted tell when the line should finish;
        // the name feeds RecentVOPlayed.
        _voTimeStamp = Time.time;
        RecentVOPlayed = audioLog.Name;
        _currentAudioLogDuration = audioLogDuration;
    }

    private void ButtonInteractTriggered()
    {
        LevelButtonPushCount++;
        TotalButtonPushCount++;
        _buttonPushTimeStamp = Time.time;
    }

    private void PlayerJumped()
    {
        LevelJumpCount++;
        TotalJumpCount++;
        _jumpTimeStamp = Time.time;
    }

    private void PickedUpPortable()
    {
        LevelPortableLampPickupCount++;
        TotalPortableLampPickupCount++;
    }

    private void LightSensorActivated()
    {
        LevelLightSensorsActivatedCount++;
        TotalLightSensorsActivatedCount++;
        _lightSensorActivatedTimeStamp = Time.time;
    }

    private void LightSensorDeactivated()
    {
        LevelLightSensorsDeactivatedCount++;
        TotalLightSensorsDeactivatedCount++;
        _lightSensorDeactivatedTimeStamp = Time.time;
    }

    private void LightSensorToggled()
    {
        LevelLightSensorsToggledCount++;
        TotalLightSensorsToggledCount++;
        _lightSensorToggledTimeStamp = Time.time;
    }

    private void LightBeamCreated()
    {
        LevelLightBeamsCreatedCount++;
        TotalLightBeamsCreatedCount++;
        _lightBeamCreatedTimeStamp = Time.time;
    }
    #endregion //Log Event Handling

    #region Static Functions
    /// <summary>
    /// Public entry point for the level's voice line count, which no subscribed event raises.
    /// </summary>
    public static void IncreaseVOsTriggeredInLevel()
    {
        NumberOfVOsTriggeredInLevel++;
    }
    #endregion

    #region File Loggin
    /// <summary>
    /// Empty means no file has been chosen yet. The first append picks a name stamped with the
    /// current local time, and every later line this session goes to that same file.
    /// </summary>
    private static string _testLogFileName = "";

    public static void AppendToTestLogFile(string textLine)
    {
        if ( !_writeTestLogs )
            return;

        string testLogFolderPath = Path.Combine(GameSaveManager.FolderPath, BuildManager.TESTLOGS_SUB_FOLDER);
        // CreateDirectory does nothing when the folder already exists, so calling it on every
        // append is harmless.
        Directory.CreateDirectory( testLogFolderPath );

        if (_testLogFileName == "")
        {
            _testLogFileName = string.Format( "{0}/{1}.csv", testLogFolderPath, "TestLog_" + DateTime.Now.ToString( "dd-MM_HH-mm-ss" ) );
        }


        // AppendText creates the file if needed, and disposing the writer closes the file after
        // each line.
        using (StreamWriter streamWriter = File.AppendText(_testLogFileName))
        {
            streamWriter.WriteLine(textLine);
        }
    }

    private void FinalizeTestLogFile()
    {
        if ( !_writeTestLogs )
            return;

        // The whole file is read and rewritten in this order: header, the gathered rows, a footer
        // with total play time, current time, version and build type, then system info.
        string in_textFile = string.Empty;

        string outroText = string.Format(
            "\n" +
            "--------" +
            "\n" +
            "\n" +

            "Total play time: {0}" + "\n" +
            "Date: {1}" + "\n" +
            "Game version: {2}" + "\n" +
            "Build type: {3}" + "\n" +
            "\n",

            TotalTimeInGame.ToString("0"),
            DateTime.Now.ToString( "dd-MM_HH-mm-ss" ),
            BuildManager.CURRENT_VERSION,
            Player_Manager.Instance.Common.LoadingRootManager.CurrentBuildType
            );


        if (File.Exists(_testLogFileName))
        {
            in_textFile = File.ReadAllText(_testLogFileName);
        }
        else
        {
            // If no row was ever appended there is no file, so nothing is written.
            return;
        }

        File.WriteAllText(_testLogFileName, PuzzleCompletedHeaderLog ( ) + in_textFile + outroText + UberLoggerAppWindow.GetSystemInfo());
    }
    #endregion //File Logging
}
