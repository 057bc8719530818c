/*
 * Waits for any key press, then fades the sprite's colour from StartColor to EndColor over
 * FadeDuration seconds.
 */
using UnityEngine;

public class FadeImage : MonoBehaviour
{
    public SpriteRenderer SpriteRenderer;
    public UnityEngine.UI.Image ImageToFade;

    public float FadeDuration = 2;
    public Color
        StartColor = new Color(1f, 1f, 1f, 1f),
        EndColor = new Color(1f, 1f, 1f, 0f);

    Color _newColor;
    float _colorTimer;
    bool _shouldFade;

    void Update()
    {
        if (Input.anyKeyDown)
        {
            _shouldFade = true;
        }

        if (!_shouldFade)
            return;

        if (_colorTimer < 1)
        {
            // Progress runs from 0 to 1 over FadeDuration; at 60 fps with 2 seconds that adds
            // about 0.0083 per frame.
            _colorTimer += Time.deltaTime / FadeDuration;
            _newColor = Color.Lerp(StartColor, EndColor, _colorTimer);
            SpriteRenderer.color = _newColor;
        }
        else
        {
            _shouldFade = false;
        }
    }
}
