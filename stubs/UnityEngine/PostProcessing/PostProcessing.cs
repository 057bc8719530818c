// Stand-in for UnityEngine.Rendering.PostProcessing (Unity Post Processing Stack v2 package): layers, volumes, profiles and effect settings kept as state; no effect is rendered.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Rendering.PostProcessing
{
    public abstract class ParameterOverride
    {
        public bool overrideState;
        internal ParameterOverride Clone() => (ParameterOverride)MemberwiseClone();
    }

    [Serializable]
    public class ParameterOverride<T> : ParameterOverride
    {
        public T value;
        public void Override(T x) { overrideState = true; value = x; }
        public override string ToString() => value + (overrideState ? " (override)" : "");
    }

    [Serializable] public sealed class FloatParameter : ParameterOverride<float> { }
    [Serializable] public sealed class BoolParameter : ParameterOverride<bool> { }

    [Serializable]
    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;

        // A copy whose parameters are copies too (as a profile instance gets).
        internal PostProcessEffectSettings Clone()
        {
            var copy = (PostProcessEffectSettings)Activator.CreateInstance(GetType());
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object v = f.GetValue(this);
                f.SetValue(copy, v is ParameterOverride p ? p.Clone() : v);
            }
            copy.name = name;
            return copy;
        }
    }

    [Serializable]
    public sealed class Bloom : PostProcessEffectSettings
    {
        public BoolParameter fastMode = new BoolParameter { value = false };
    }

    [Serializable]
    public sealed class ChromaticAberration : PostProcessEffectSettings
    {
        [Range(0f, 1f)] public FloatParameter intensity = new FloatParameter { value = 0f };
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T AddSettings<T>() where T : PostProcessEffectSettings => (T)AddSettings(typeof(T));
        public PostProcessEffectSettings AddSettings(Type type)
        {
            if (HasSettings(type)) throw new InvalidOperationException("An effect of this type already exists in the profile");
            var effect = (PostProcessEffectSettings)Activator.CreateInstance(type);
            effect.name = type.Name;
            return AddSettings(effect);
        }
        public PostProcessEffectSettings AddSettings(PostProcessEffectSettings effect)
        {
            if (effect == null) return null;
            if (HasSettings(effect.GetType())) throw new InvalidOperationException("An effect of this type already exists in the profile");
            settings.Add(effect);
            return effect;
        }
        public bool HasSettings(Type type) => settings.Exists(s => s != null && s.GetType() == type);
        public T GetSetting<T>() where T : PostProcessEffectSettings
        {
            foreach (var s in settings) if (s is T t && s.GetType() == typeof(T)) return t;
            return null;
        }
        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = GetSetting<T>();
            return outSetting != null;
        }

        internal PostProcessProfile Clone()
        {
            var copy = (PostProcessProfile)Activator.CreateInstance(typeof(PostProcessProfile));
            copy.name = name + " (Instance)";
            foreach (var s in settings) copy.settings.Add(s != null ? s.Clone() : null);
            return copy;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        public bool isGlobal;
        PostProcessProfile _instance;

        // Like the package: reading .profile gives this volume its own copy of the shared profile.
        public PostProcessProfile profile
        {
            get
            {
                if (_instance == null)
                {
                    // When there is no shared profile, this stub creates one and stores it in
                    // sharedProfile. The package leaves sharedProfile null and returns an empty
                    // profile instance.
                    if (sharedProfile == null) sharedProfile = (PostProcessProfile)Activator.CreateInstance(typeof(PostProcessProfile));
                    _instance = sharedProfile.Clone();
                }
                return _instance;
            }
            set => _instance = value;
        }
    }

    [Serializable]
    public sealed class SubpixelMorphologicalAntialiasing
    {
        public enum Quality { Low = 0, Medium = 1, High = 2 }
        public Quality quality = Quality.High;
    }

    public sealed class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing { None = 0, FastApproximateAntialiasing = 1, SubpixelMorphologicalAntialiasing = 2, TemporalAntialiasing = 3 }

        public Antialiasing antialiasingMode = Antialiasing.None;
        public SubpixelMorphologicalAntialiasing subpixelMorphologicalAntialiasing = new SubpixelMorphologicalAntialiasing();
    }
}
