/// <summary>
/// Stands in for a log that was not found: it holds one silent five-second line whose name reports
/// the requested path.
/// </summary>
public class NullableAudioLog : AudioLog
{
	private static readonly string INVALID_PATH = "INVALID SUBTITLE PATH: ";

	public NullableAudioLog(string invalidPath)
	{
		Line nullLine = new Line()
		{
			Text = Line.SILENCE_STRING,
			Name = INVALID_PATH + invalidPath,
			Duration = 5f,
		};
		Lines.Add(nullLine);
	}
}
