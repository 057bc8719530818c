/*
 * Plays or stops every ParticleSystem under a parent object when triggered. The systems are
 * collected once in Start. If the parent is unset or has no systems, Trigger does nothing.
 */
using FullInspector;
using UnityEngine;

public class TA_SetParticleSystemsInChildren : TriggerAction {
    public GameObject ParticleSystemParent;
    public SetParticleSystemEnum SetParticleSystem;
    ParticleSystem[] _childrenParticleSystems;
    [HideInInspector]
    public enum SetParticleSystemEnum {
        Play,
        Stop
    }

    void Start() {
        if(ParticleSystemParent == null) {
            return;
        }
        // Cached only here, so particle systems added under the parent after Start are not
        // affected.
        _childrenParticleSystems = ParticleSystemParent.GetComponentsInChildren<ParticleSystem>();
    }

    public override float Trigger() {

        if(_childrenParticleSystems == null || _childrenParticleSystems.Length < 1) {
            return 0;
        }

        if(SetParticleSystem == SetParticleSystemEnum.Play) {
            foreach(var pSystem in _childrenParticleSystems) {
                pSystem.Play();
            }
        }

        else if(SetParticleSystem == SetParticleSystemEnum.Stop) {
            foreach(var pSystem in _childrenParticleSystems) {
                pSystem.Stop();
            }
        }

        return 0;
    }
}
