/*
 * Keeps the audio logs of a subtitle file and moves them to and from XML with XmlSerializer. Load
 * and LoadFromText read through an XmlReader that ignores DTDs and has no resolver. LoadFromText
 * returns an empty container for SILENCE_STRING input. GetAudioLog never returns null, and
 * AllSubtitleNames is filled only by CreateListOfSubtitleNames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRoot("SubtitleCollection")]
public class SubtitleContainer
{
	[XmlArray("SubtitleGroups"), XmlArrayItem("AudioLog")]
	public List<AudioLog> AudioLogs = new List<AudioLog>();
	public List<string> AllSubtitleNames { get; set; }

	public void Save(string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(SubtitleContainer));
		// FileMode.Create replaces any existing file at the path.
		using (FileStream stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
	}

	// Looks up an audio log by name
	// If there is no log by that name, one is made
	// so a missing log does not break the program
	public AudioLog GetAudioLog(string audioLogName)
	{
		// The first log with a matching name wins. Later logs with the same name are never
		// returned.
		for (int i = 0; i < AudioLogs.Count; i++)
		{
			if (AudioLogs[i].Name == audioLogName)
			{
				return AudioLogs[i];
			}
		}
		return new NullableAudioLog(audioLogName);
	}

	public static SubtitleContainer Load(string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(SubtitleContainer));
		using (FileStream stream = new FileStream(path, FileMode.Open))
		{
			var subtitles = serializer.Deserialize(System.Xml.XmlReader.Create(stream, CreateSafeReaderSettings()));
			return subtitles as SubtitleContainer;
		}
	}

	public static SubtitleContainer LoadFromText(string text)
	{
		// Returns early without calling the serializer, since XML with no root element would
		// throw.
		if (text == Line.SILENCE_STRING)
		{
			return new SubtitleContainer();
		}
		XmlSerializer serializer = new XmlSerializer(typeof(SubtitleContainer));
		var subtitles = serializer.Deserialize(System.Xml.XmlReader.Create(new StringReader(text), CreateSafeReaderSettings()));
		return subtitles as SubtitleContainer;
	}

	private static System.Xml.XmlReaderSettings CreateSafeReaderSettings()
	{
		System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
		settings.DtdProcessing = System.Xml.DtdProcessing.Ignore;
		settings.XmlResolver = null;
		return settings;
	}

	// Builds the list of audio log names
	public void CreateListOfSubtitleNames()
	{
		// Rebuilds the list from scratch on each call, in AudioLogs order.
		AllSubtitleNames = new List<string>(AudioLogs.Count);

		for (int i = 0; i < AudioLogs.Count; i++)
		{
			AllSubtitleNames.Add(AudioLogs[i].Name);
		}
	}
}
