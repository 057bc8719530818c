/*
 * Starts or stops music on the shared MusicManager AdditionalDelay seconds after being triggered.
 * While the component is enabled, it also stops music when play is chosen from the title screen.
 * Awake moves the object onto the trigger layer, and Start switches a TriggerCollider on this
 * object to fire on trigger stay.
 */
using FMODUnity;
using UnityEngine;

public class TA_PlayMusic : TriggerAction
{
    [EventRef]
    public string MusicPath;
    public MySoundType MySoundType;
    public FMOD.Studio.STOP_MODE MyStopMode;
    public float AdditionalDelay;

    private void OnEnable()
    {
        // The matching unsubscribe in OnDisable keeps a disabled or destroyed component off the
        // static event.
        MenuManager.OnPlayGameFromTitleScreen += StopMusic;
    }

    private void OnDisable() {
        MenuManager.OnPlayGameFromTitleScreen -= StopMusic;
    }

    private void StopMusic() {
        Player_Manager.Instance.Common.MusicManager.StopMusic(MyStopMode);
    }

    protected override void Awake()
    {
        base.Awake();
        gameObject.layer = LayerMask.NameToLayer(LayerManager.TRIGGER_LAYER);
    }

    private void Start()
    {
        MakeOnTriggerStay();
    }
    
    public override float Trigger()
    {
        // Invoke finds SetMusic by its name string, so renaming that method breaks this call. The
        // zero return means the trigger chain does not wait for the delay.
        Invoke("SetMusic", AdditionalDelay);
        return 0;
    }

    private void SetMusic()
    {
        // SetMusic runs later than Trigger, so the player manager is checked again here.
        if (Player_Manager.Instance == null) {
            return;
        }

        // Any MySoundType other than Start or Stop does nothing.
        switch (MySoundType) {

            case MySoundType.Start:
                Player_Manager.Instance.Common.MusicManager.PlayMusic(MusicPath);
                break;
            case MySoundType.Stop:
                Player_Manager.Instance.Common.MusicManager.StopMusic(MyStopMode);
                break;
        }
    }

    private void MakeOnTriggerStay()
    {
        TriggerCollider trigger = GetComponent<TriggerCollider>();
        if (trigger != null) trigger.OnTriggerType = TriggerCollider.OnTriggerTypeEnum.OnTriggerStay;
    }
}
