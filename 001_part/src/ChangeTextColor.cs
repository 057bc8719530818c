/*
 * Recolors this object's Text, fetching and caching the component on its first call.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeTextColor : MonoBehaviour
{
    private Text _text;
    public void ChangeColor(Color c)
    {
        if(_text == null)
        {
            _text = this.GetComponent<Text>();
        }
        _text.color = c;
    }
}
