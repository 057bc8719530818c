// Stand-in for UnityEngine.EventSystems input modules and raycasters (Unity UI): StandaloneInputModule turns the legacy Input's axes/buttons into move/submit/cancel events.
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
        // Reads the input manager's default axes and buttons (always set up). A held direction moves once, again after
        // a pause, then steadily.
        const string AxisX = "Horizontal", AxisY = "Vertical", SubmitName = "Submit", CancelName = "Cancel";
        /// <summary>
        /// Unity's StandaloneInputModule defaults to a 0.5 s repeat delay and 10 input actions per
        /// second (0.1 s apart), not the 0.4 s and 0.15 s used here.
        /// </summary>
        const float DeadZone = 0.5f, PauseBeforeRepeat = 0.4f, RepeatEvery = 0.15f;

        private MoveDirection _held = MoveDirection.None;
        private float _nextMoveAt;

        /// <summary>
        /// Only the selected object's update, move, submit and cancel events are sent; Unity's
        /// StandaloneInputModule also sends pointer events from the mouse and touch, even when
        /// nothing is selected.
        /// </summary>
        public override void Process()
        {
            EventSystem es = eventSystem;
            if (es == null || es.currentSelectedGameObject == null) return;
            var data = new BaseEventData(es);
            ExecuteEvents.Execute(es.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
            SendMove(es);
            GameObject sel = es.currentSelectedGameObject;
            if (sel == null) return;
            if (Input.GetButtonDown(SubmitName)) ExecuteEvents.Execute(sel, new BaseEventData(es), ExecuteEvents.submitHandler);
            if (Input.GetButtonDown(CancelName)) ExecuteEvents.Execute(sel, new BaseEventData(es), ExecuteEvents.cancelHandler);
        }

        private void SendMove(EventSystem es)
        {
            var v = new Vector2(Input.GetAxisRaw(AxisX), Input.GetAxisRaw(AxisY));
            MoveDirection dir = MoveDirection.None;
            if (Mathf.Abs(v.x) >= DeadZone || Mathf.Abs(v.y) >= DeadZone)
            {
                if (Mathf.Abs(v.x) > Mathf.Abs(v.y)) dir = v.x > 0 ? MoveDirection.Right : MoveDirection.Left;
                else dir = v.y > 0 ? MoveDirection.Up : MoveDirection.Down;
            }
            if (dir == MoveDirection.None) { _held = MoveDirection.None; return; }
            float now = Time.unscaledTime;
            if (dir == _held && now < _nextMoveAt) return;
            _nextMoveAt = now + (dir == _held ? RepeatEvery : PauseBeforeRepeat);
            _held = dir;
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
