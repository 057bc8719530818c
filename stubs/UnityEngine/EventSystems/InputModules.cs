// Stand-in for UnityEngine.EventSystems input modules and raycasters (Unity UI): StandaloneInputModule turns the legacy Input's axes/buttons into move/submit/cancel events.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem => GetComponent<EventSystem>();

        public abstract void Process();
        public virtual bool IsModuleSupported() { return true; }
        public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
        public virtual void ActivateModule() { }
        public virtual void DeactivateModule() { }
        public virtual void UpdateModule() { }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
    }

    public class StandaloneInputModule : PointerInputModule
    {
        private string m_HorizontalAxis = "Horizontal";
        private string m_VerticalAxis = "Vertical";
        private string m_SubmitButton = "Submit";
        private string m_CancelButton = "Cancel";
        private float m_InputActionsPerSecond = 10f;
        private float m_RepeatDelay = 0.5f;

        private MoveDirection m_LastDir = MoveDirection.None;
        private float m_NextMoveTime;

        // Unknown axes/buttons count as idle.
        private static float Axis(string name) { try { return string.IsNullOrEmpty(name) ? 0f : Input.GetAxisRaw(name); } catch (Exception) { return 0f; } }
        private static bool Down(string name) { try { return !string.IsNullOrEmpty(name) && Input.GetButtonDown(name); } catch (Exception) { return false; } }

        public override void Process()
        {
            EventSystem es = eventSystem;
            if (es == null || es.currentSelectedGameObject == null) return;
            var data = new BaseEventData(es);
            ExecuteEvents.Execute(es.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
            SendMove(es);
            GameObject sel = es.currentSelectedGameObject;
            if (sel == null) return;
            if (Down(m_SubmitButton)) ExecuteEvents.Execute(sel, new BaseEventData(es), ExecuteEvents.submitHandler);
            if (Down(m_CancelButton)) ExecuteEvents.Execute(sel, new BaseEventData(es), ExecuteEvents.cancelHandler);
        }

        // First move at once, the next after repeatDelay, then inputActionsPerSecond while held.
        private void SendMove(EventSystem es)
        {
            var v = new Vector2(Axis(m_HorizontalAxis), Axis(m_VerticalAxis));
            MoveDirection dir = MoveDirection.None;
            if (Mathf.Abs(v.x) >= 0.6f || Mathf.Abs(v.y) >= 0.6f)
            {
                if (Mathf.Abs(v.x) > Mathf.Abs(v.y)) dir = v.x > 0 ? MoveDirection.Right : MoveDirection.Left;
                else dir = v.y > 0 ? MoveDirection.Up : MoveDirection.Down;
            }
            if (dir == MoveDirection.None) { m_LastDir = MoveDirection.None; return; }
            float now = Time.unscaledTime;
            if (dir == m_LastDir)
            {
                if (now < m_NextMoveTime) return;
                m_NextMoveTime = now + 1f / Mathf.Max(0.01f, m_InputActionsPerSecond);
            }
            else
            {
                m_LastDir = dir;
                m_NextMoveTime = now + m_RepeatDelay;
            }
            var axis = new AxisEventData(es) { moveVector = v, moveDir = dir };
            ExecuteEvents.Execute(es.currentSelectedGameObject, axis, ExecuteEvents.moveHandler);
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> all = new List<BaseRaycaster>();

        protected override void OnEnable() { base.OnEnable(); if (!all.Contains(this)) all.Add(this); }
        protected override void OnDisable() { all.Remove(this); base.OnDisable(); }
    }
}
