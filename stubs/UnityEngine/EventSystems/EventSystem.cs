// Stand-in for UnityEngine.EventSystems.EventSystem and UIBehaviour (Unity UI): current system, selection with select/deselect events, input module ticking.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        // The first enabled event system; setting moves the given one to the front.
        public static EventSystem current
        {
            get { s_Systems.RemoveAll(s => s == null); return s_Systems.Count > 0 ? s_Systems[0] : null; }
            set
            {
                int i = s_Systems.IndexOf(value);
                if (i > 0) { s_Systems.RemoveAt(i); s_Systems.Insert(0, value); }
            }
        }

        // What is selected and the input module now feeding events (run-time state, not copied with the object).
        [System.NonSerialized] private GameObject _selection;
        [System.NonSerialized] private BaseInputModule _module;

        public GameObject currentSelectedGameObject => _selection;
        // True while the deselect/select messages of a change are being sent.
        public bool alreadySelecting { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        // The old selection gets OnDeselect, then the new one OnSelect.
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting)
            {
                Debug.LogError("EventSystem: cannot select " + (selected == null ? "nothing" : selected.name) + " while a selection change is under way.");
                return;
            }
            alreadySelecting = true;
            try
            {
                if (selected == _selection) return;
                ExecuteEvents.Execute(_selection, pointer, ExecuteEvents.deselectHandler);
                _selection = selected;
                ExecuteEvents.Execute(_selection, pointer, ExecuteEvents.selectHandler);
            }
            finally { alreadySelecting = false; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Systems.Contains(this)) s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            if (_module != null) { _module.DeactivateModule(); _module = null; }
            s_Systems.Remove(this);
            base.OnDisable();
        }

        protected virtual void Update()
        {
            if (current != this) return;
            BaseInputModule chosen = null;
            foreach (var m in GetComponents<BaseInputModule>())
            {
                if (m != null && m.IsActive() && m.IsModuleSupported() && (m == _module || m.ShouldActivateModule())) { chosen = m; break; }
            }
            if (chosen != _module)
            {
                if (_module != null) _module.DeactivateModule();
                _module = chosen;
                if (chosen != null) chosen.ActivateModule();
            }
            if (_module != null)
            {
                _module.UpdateModule();
                _module.Process();
            }
        }
    }
}
