/*
 * Swaps the font weight and recolors labels of a UI element when it gains or loses focus, whether
 * from navigation selection or from the mouse pointer. Pointer enter and select both lead to
 * SelectMe, while pointer exit, deselect and disabling the component lead to DeselectMe. Each of
 * these applies a font style to TextsToChangeFont and a color to
 * ChildrenLabelsThatShouldChangeColor. Fonts are read from the static fields of LanguageChanger,
 * so they must be loaded before the first focus change. The labels' resting color is sampled once
 * and serves both as the restore color and as the base for the highlight tint.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System.Linq;

public class ChangeUIFontOnButtonFocus : MonoBehaviour, ISelectHandler, IPointerEnterHandler, IDeselectHandler, IPointerExitHandler
{
    public MyFontStyle SelectedStyle = MyFontStyle.Bold;

    [Tooltip("Leave this list empty if you want to automatically use the Text component on this gameObject")]
    public List<Text> TextsToChangeFont;

    public MyFontStyle NonSelectedStyle;

    public List<Text> ChildrenLabelsThatShouldChangeColor;

    public bool UseHighlightColorsFromCurrentSelectable = true;

    [Tooltip("This color is only used if 'UseHighlightColorsFromCurrentSelectable' is set to FALSE")]
    public Color ManualHighlightColor = new Color(253.0f / 255.0f, 181.0f / 255.0f, 95.0f / 255.0f, 1.0f);

    /// <summary>
    /// Resting color taken from the first child label only; every label is set back to it on
    /// deselect, and it is multiplied into the highlight tint.
    /// </summary>
    private Color _childLabelOriginalColor;
    /// <summary>
    /// Stays false until a non-null first label has been sampled, so a failed sample in Start is
    /// retried by ChangeTextColor.
    /// </summary>
    private bool _childrenHasBeenInitialized = false;


    public Selectable MySelectable = null;
    /// <summary>
    /// When no Selectable was assigned, uses the one on this object and caches it in the public
    /// field.
    /// </summary>
    Selectable CurrentSelectable
    {
        get
        {
            if(MySelectable == null)
            {
                MySelectable = this.GetComponent<Selectable>();
            }
            return MySelectable;
        }
    }

    void Start()
    {
        InitializeTextList();
        InitializeChildLabelColor();
    }

    /// <summary>
    /// Resets to the non-selected look, so the element is not still shown as highlighted when it is
    /// enabled again.
    /// </summary>
    private void OnDisable()
    {
        DeselectMe();
    }

    void InitializeTextList()
    {
        // An empty list gets this object's own Text; if there is none, a null entry is added, and
        // ChangeFontStyle skips null entries.
        if(TextsToChangeFont == null || TextsToChangeFont.Count < 1)
        {
            TextsToChangeFont.Add(GetComponent<Text>());
        }
    }

    void InitializeChildLabelColor()
    {
        if(_childrenHasBeenInitialized)
        {
            return;
        }

        // Only element 0 is sampled, so all labels share its original color even if they started
        // out different.
        if(ChildrenLabelsThatShouldChangeColor.Count > 0 && ChildrenLabelsThatShouldChangeColor[0] != null)
        {
            _childLabelOriginalColor = ChildrenLabelsThatShouldChangeColor[0].color;
            _childrenHasBeenInitialized = true;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SelectMe();
    }

    void SelectMe()
    {
        ChangeFontStyle(SelectedStyle);
        ChangeTextColor(true);
    }

    void DeselectMe()
    {
        ChangeFontStyle(NonSelectedStyle);
        ChangeTextColor(false);
    }

    public void OnSelect(BaseEventData eventData)
    {
        SelectMe();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        DeselectMe();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        DeselectMe();
    }


    void ChangeFontStyle(MyFontStyle fontStyle)
    {
        // With no target texts, nothing changes and the saved settings are not read.
        if(TextsToChangeFont.Count < 1)
        {
            return;
        }

        switch (fontStyle)
        {
            case (MyFontStyle.Light):
                for(int i = 0; i < TextsToChangeFont.Count; i++)
                {
                    if(TextsToChangeFont[i] != null)
                    {
                        // The dyslexic setting is read again on every call, so toggling it takes
                        // effect on the next focus change.
                        if(Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.UseDyslexicFont)
                        {
                            TextsToChangeFont[i].font = LanguageChanger.LightFontDyslexic;
                        }
                        else
                        {
                            TextsToChangeFont[i].font = LanguageChanger.LightFont;
                        }
                    }
                }
                break;          
            case (MyFontStyle.Bold):
                for(int i = 0; i < TextsToChangeFont.Count; i++)
                {
                    if(TextsToChangeFont[i] != null)
                    {
                        if(Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.UseDyslexicFont)
                        {
                            TextsToChangeFont[i].font = LanguageChanger.BoldFontDyslexic;
                        }
                        else
                        {
                            TextsToChangeFont[i].font = LanguageChanger.BoldFont;
                        }
                    }
                }
                break;
        }
    }

    void ChangeTextColor(bool currentlyHighlighted)
    {
        // A null or empty label list skips recoloring entirely.
        if(ChildrenLabelsThatShouldChangeColor == null || ChildrenLabelsThatShouldChangeColor.Count < 1)
        {
            return;
        }

        if(!_childrenHasBeenInitialized)
        {
            InitializeChildLabelColor();
        }

        for(int i = 0; i < ChildrenLabelsThatShouldChangeColor.Count; i++)
        {
            if(ChildrenLabelsThatShouldChangeColor[i] != null)
            {
                if(currentlyHighlighted)
                {
                    if(UseHighlightColorsFromCurrentSelectable)
                    {
                        // Unity multiplies colors component by component, and the float multiplier
                        // scales alpha as well; e.g. selectedColor (1,0.5,0.5,1), multiplier 1 and
                        // a white original give (1,0.5,0.5,1).
                        ChildrenLabelsThatShouldChangeColor[i].color = CurrentSelectable.colors.selectedColor * CurrentSelectable.colors.colorMultiplier * _childLabelOriginalColor;
                    }
                    else
                    {
                        // Applied as is; the original label color is not mixed in here.
                        ChildrenLabelsThatShouldChangeColor[i].color = ManualHighlightColor;
                    }
                }
                else
                {
                    ChildrenLabelsThatShouldChangeColor[i].color = _childLabelOriginalColor;
                }
            }
        }
    }

    public enum MyFontStyle
    {
        Light,
        Bold
    }
}
