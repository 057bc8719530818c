/*
 * Holds one XML-serialized subtitle line: a Name attribute, text, a duration and a comment. By
 * default every string is SILENCE_STRING and the duration is 1.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("Line")]
public class Line
{
	[XmlAttribute("Name")]
	public string Name;

	public string Text;

	public float Duration;

	public string Comment;

	public static readonly string SILENCE_STRING = "";

	public Line()
	{
		this.Name = SILENCE_STRING;
		this.Text = SILENCE_STRING;
		this.Duration = 1.0f;
		this.Comment = SILENCE_STRING;
	}

	public bool IsWithinTimeFrame(float time)
	{
		return time <= Duration;
	}
}
