/*
 * A button that flips enabled on an assigned MonoBehaviour and labels itself with the component's
 * type name and state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingButtonToggler : MonoBehaviour
{
    private Button _button;
    private Text _text;
    private MonoBehaviour _monoBehaviourToToggle;

    private void Start()
    {
        _button = GetComponent<Button>();
        _text = GetComponentInChildren<Text>();

        // Hooked up in Start, so SetComponentToToggle, called right after instantiation, runs
        // before the first UpdateLabel.
        _button.onClick.AddListener(Toggle);

        UpdateLabel();
    }

    void Toggle()
    {
        if(_monoBehaviourToToggle != null)
        {
            _monoBehaviourToToggle.enabled = !_monoBehaviourToToggle.enabled;

            UpdateLabel();
        }
    }

    void UpdateLabel()
    {
        // E.g. a disabled component of type Light shows "Light: False".
        _text.text = string.Format("{0}: {1}", _monoBehaviourToToggle.GetType().Name, (_monoBehaviourToToggle.enabled));
    }

    public void SetComponentToToggle(MonoBehaviour monoBehaviour)
    {
        // A null argument is ignored, and any earlier target is kept.
        if (monoBehaviour == null)
        {
            return;
        }
        _monoBehaviourToToggle = monoBehaviour;
    }
}
