/*
 * Keeps a camera shake running while the player is within FadeRadius of an emitting transform.
 * Start fills one CameraShakeSettings object once, and Update passes it to ShakeCamera on every
 * frame the distance check passes.
 */
using FullInspector;
using UnityEngine;

public class CameraShakeEmitter : BaseBehavior
{
    public float FadeRadius = 10f;
    public AnimationCurve FadeCurve = AnimationCurve.Linear(0, 1, 1, 0);
    public bool UseIndexForShakeAmount;

    [InspectorIndent]
    [InspectorShowIf("UseIndexForShakeAmount")]
    [InspectorName("Index Used")]
    public Index ShakeIndexUsed;

    [InspectorHideIf("UseIndexForShakeAmount")]
    public float ShakeAmount;

    public Transform EmittingTransform;

    Transform _playerTransform;
    CameraShakeSettings _cameraSettings = new CameraShakeSettings();

    private void Start()
    {
        // Looked up once; the player transform is reused for every distance check.
        _playerTransform = FindObjectOfType<Player_Manager>().transform;

        if (EmittingTransform == null) { EmittingTransform = transform; }

        _cameraSettings.TargetTransform = EmittingTransform;
        _cameraSettings.FadeRadius = FadeRadius;
        _cameraSettings.FadeCurve = FadeCurve;
        _cameraSettings.Infinite = true;

        // The amount is read from the Index only here, so later changes to the Index value do not
        // reach the shake.
        if (UseIndexForShakeAmount && ShakeIndexUsed != null)
        {
            _cameraSettings.ShakeAmount = ShakeIndexUsed.Value;
        }
        else
        {
            _cameraSettings.ShakeAmount = ShakeAmount;
        }
    }

    private void Update()
    {
        // Strictly closer than FadeRadius; at exactly the radius no shake is sent.
        if (Vector3.Distance(EmittingTransform.position, _playerTransform.position) < FadeRadius)
        {
            CameraShakeSettings.ShakeCamera(_cameraSettings);
        }
    }
}
