/*
 * Fires the trigger from Unity physics trigger callbacks, reacting to only one of enter, exit or
 * stay as configured. Each callback ignores events that arrive before the game reports it has had
 * time to initialize. It then filters the other collider by optional layer mask, tag and attached
 * rigidbody. A collider that passes is recorded for GetHitCollider before Trigger is called, so
 * whatever runs from that trigger can read it.
 */
using FullInspector;
using UnityEngine;

/// <summary>
/// See description on TriggerAbstract.
/// </summary>
public class TriggerCollider : TriggerAbstract
{
    [InspectorDivider]
    [InspectorHeader("Collider Settings:")]
    #region Variables (serialized)

    public Collider TheCollider;

    public enum OnTriggerTypeEnum
    {
        OnTriggerEnter,
        OnTriggerExit,
        OnTriggerStay
    }
    public OnTriggerTypeEnum OnTriggerType;
    public bool UseLayerMask;

    [InspectorShowIf("UseLayerMask")]
    [InspectorIndent]
    public LayerMask LayerMask;
    public bool UseTag;

    [InspectorShowIf("UseTag")]
    [InspectorIndent]
    public string Tag;
    public bool UseRigidbody;

    [InspectorShowIf("UseRigidbody")]
    [InspectorName("Rigidbody")]
    [InspectorIndent]
    public Rigidbody RigidbodyToFind;
    #endregion variables
    #region Variables (private)

    private Collider _hitCollider;
    #endregion variables
    #region Variables (properties)

    public Collider GetHitCollider {
        get { return _hitCollider; }
    }
    #endregion variables

    /// <summary>
    /// Falls back to a collider on the same GameObject. The component disables itself when none is
    /// found, or when rigidbody filtering is on but no rigidbody is set.
    /// </summary>
    protected override void SecondAwake()
    {
        if (TheCollider == null)
        {
            TheCollider = GetComponent<Collider>();
            if (TheCollider == null)
            {
                enabled = false;
                return;
            }
        }

        if (UseRigidbody && RigidbodyToFind == null)
        {
            Debug.LogError("No rigidbody reference set in " + gameObject.name + "!", gameObject);
            enabled = false;
            return;
        }

        // OnTriggerStay is called on every physics step for each overlapping collider, so stay
        // mode always sets OneShot.
        if (OnTriggerType == OnTriggerTypeEnum.OnTriggerStay)
        {
            OneShot = true;
        }
    }

    protected void OnTriggerEnter(Collider col)
    {
        if (OnTriggerType != OnTriggerTypeEnum.OnTriggerEnter)
        {
            return;
        }
        if (!StaticHelperClass.GameHasHadTimeToInitialize)
        {
            return;
        }
        CheckConditionsAndTrigger(col);
    }

    protected void OnTriggerExit(Collider col)
    {
        if (OnTriggerType != OnTriggerTypeEnum.OnTriggerExit)
        {
            return;
        }
        if (!StaticHelperClass.GameHasHadTimeToInitialize)
        {
            return;
        }
        CheckConditionsAndTrigger(col);
    }

    protected void OnTriggerStay(Collider col)
    {
        if (OnTriggerType != OnTriggerTypeEnum.OnTriggerStay)
        {
            return;
        }
        // In stay mode CanTrigger is checked first, which skips the filter work on each step while
        // it is false.
        if (!CanTrigger)
        {
            return;
        }
        if (!StaticHelperClass.GameHasHadTimeToInitialize)
        {
            return;
        }
        CheckConditionsAndTrigger(col);
    }

    protected virtual void CheckConditionsAndTrigger(Collider col)
    {
        // The layer test shifts 1 by the collider's layer, so layer 8 gives 256, and the collider
        // passes only if that bit is set in LayerMask.
        if (UseLayerMask && (LayerMask & (1 << col.gameObject.layer)) == 0)
        {
            return;
        }

        if (UseTag && !col.gameObject.CompareTag(Tag))
        {
            return;
        }

        // attachedRigidbody is null for a collider without a rigidbody, so such a collider never
        // matches the RigidbodyToFind that SecondAwake requires.
        if (UseRigidbody && col.attachedRigidbody != RigidbodyToFind)
        {
            return;
        }
        _hitCollider = col;
        Trigger();
    }
}
