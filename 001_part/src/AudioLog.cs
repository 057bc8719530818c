/*
 * Turns a running clock into subtitle text for one voice-over log loaded from XML.
 * InitializeAudioLog must run first. DisplayAudioLogLines is then called repeatedly with the
 * current time and returns one of three things: the current line, a silence string in the short
 * gap after each line change, or the last line once all have run out.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using FMODUnity;
using UnityEngine;

[Serializable]
[XmlRoot("AudioLog")]
public class AudioLog
{
    public static readonly int MAX_NUMBER_OF_CHARACTERS_IN_LINE = 60;
    public static readonly float DELAY_BETWEEN_LINES = 0.25f;

    /// <summary>
    /// Starts above DELAY_BETWEEN_LINES so the first line shows without a gap.
    /// </summary>
    private float _currentDelayBetweenLines = 1f;

    [XmlAttribute("Name")]
    public string Name;
    [XmlArray("MyLines")]
    [XmlArrayItem("Line")]
    public List<Line> Lines = new List<Line>();

    public string CurrentVoiceOverPath { get { return _myVoiceOverContainer.VoicePath; } }

    //variables for text & audiolog
    private VoiceOverContainer _myVoiceOverContainer;
    /// <summary>
    /// Static, so every AudioLog instance shares one start time for its current line.
    /// </summary>
    private static float _startTime;

    private int _lineIndex;
    private float _currenTime;

    private bool _hasMoreLinesToDisplay;

    private bool _hasBeenInitialized;

    /// <summary>
    /// Seconds since the current line began, or that line's Duration once the log has run out.
    /// </summary>
    public float OffsetTimer
    {
        get
        {
            if (!_hasMoreLinesToDisplay)
                return CurrentLine.Duration;

            return _currenTime - _startTime;
        }
    }

    public void InitializeAudioLog(float currentTime, VoiceOverContainer vo)
    {
        _startTime = currentTime;
        _lineIndex = 0;
        _myVoiceOverContainer = vo;
        _hasBeenInitialized = true;
    }

    public bool HasBeenInitialized()
    {
        return _hasBeenInitialized;
    }

    public string DisplayAudioLogLines(float currentTime)
    {
        if (Lines == null || Lines.Count < 1)
        {
            CustomDebug.LogError(string.Format("ERROR - {0} is empty!", Lines), DebugType.Standard, null);
            return "";
        }

        _hasMoreLinesToDisplay = true;

        return DisplayCurrentLine(currentTime);
    }

    public Line CurrentLine { get { return Lines[_lineIndex]; } }

    public bool ShouldPlayAgainAfterDeath()
    {
        return _myVoiceOverContainer.ShouldPlayAgainAfterDeath;
    }

    public bool DontShowSubtitlesWhilePlaying()
    {
        return _myVoiceOverContainer.DontShowSubtitlesWhilePlaying;
    }

    //if hasMoreLines & with subtitle
    private string DisplayCurrentLine(float currentTime)
    {
        _currenTime = currentTime;

        // Readiness uses the delay stored by the previous call, so the gap ends one call late.
        // After a change at t=10, calls at 10.1 and 10.3 store 0.1 and 0.3 and return silence. A
        // call at 10.35 then sees 0.3 > 0.25 and moves on to the line's time-frame check.
        if (!ReadyToShowNextLine())
        {
            _currentDelayBetweenLines = _currenTime - _startTime;
            return Line.SILENCE_STRING;
        }

        // Time is counted from the line change, so the gap also uses up part of the new line's
        // time frame.
        if (Lines[_lineIndex].IsWithinTimeFrame(_currenTime - _startTime))
        {
            return Lines[_lineIndex].Text;
        }

        //if we are out of lines
        if (_lineIndex + 1 > Lines.Count - 1)
        {
            _hasMoreLinesToDisplay = false;
            return Lines[_lineIndex].Text;
        }

        // if we have more lines - and the current line has finished, adjust data and return new line
        _lineIndex++;
        _startTime = _currenTime;
        _currentDelayBetweenLines = 0;

        return Line.SILENCE_STRING;
    }

    private bool ReadyToShowNextLine()
    {
        if (_currentDelayBetweenLines > DELAY_BETWEEN_LINES)
        {
            return true;
        }

        return false;
    }

}
