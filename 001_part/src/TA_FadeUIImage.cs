/*
 * Fades a RawImage from StartColor to EndColor over FadeDuration once triggered, then calls an
 * optional trigger and disables itself.
 */
using FullInspector;
using UnityEngine.UI;
using UnityEngine;

public class TA_FadeUIImage : TriggerAction {

    public RawImage ImageToFade;
    public float FadeDuration = 2;
    public Color StartColor = new Color(1, 1, 1, 1);
    public Color EndColor = new Color(1, 1, 1, 0);
    public TriggerCall TriggerToCallFadingFinished;

    private Color _newColor;
    private float _colorTimer;
    private bool _shouldFade;

    public override float Trigger() {
        _shouldFade = true;
        return 0;
    }

    void Update() {
        if (!_shouldFade) {
            return;
        }
        if (_colorTimer <= 1) {
            // Each frame adds deltaTime / FadeDuration, so with FadeDuration 2 the timer reaches 1
            // after about 2 seconds of frames.
            _colorTimer += Time.deltaTime / FadeDuration;
            _newColor = Color.Lerp(StartColor, EndColor, _colorTimer);
            ImageToFade.color = _newColor;
        }
        else {
            _shouldFade = false;
            if (TriggerToCallFadingFinished != null) {
                TriggerToCallFadingFinished.Trigger();
            }
            // Disabling the component stops further Update calls.
            enabled = false;
        }
    }
}
