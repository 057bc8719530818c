/*
 * Selects this object's Selectable, or the first one found among its children, in the menu's
 * EventSystem one frame after the object is enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UISetFocusOnEnable : MonoBehaviour
{
    void OnEnable( )
    {
        var selectable = GetComponent<Selectable>( );
        if ( selectable == null )
            selectable = GetComponentInChildren<Selectable>( );

        StartCoroutine( SetSelectedUIElement( selectable ) );
    }

    IEnumerator SetSelectedUIElement(Selectable selectable)
    {
        // Waiting one frame lets the rest of the enabling frame finish before the selection is
        // set.
        yield return null;

        if(selectable == null)
        {
            CustomDebug.LogError( name + " selectable is null" , DebugType.SettingMenus, selectable );
        } else
        {
            SelectUIElement(selectable);
        }
    }

    public static void SelectUIElement(Selectable selectable)
    {
        if (selectable != null && Player_Manager.Instance.Common.MenuManager.MyEventSystem.currentSelectedGameObject != selectable.gameObject)
        {
            // Clearing first makes the EventSystem send a fresh deselect and select; the guard
            // above skips this when the element is already selected, so no repeated select event
            // fires, such as UISoundEvent's navigation sound.
            Player_Manager.Instance.Common.MenuManager.MyEventSystem.SetSelectedGameObject(null);
            Player_Manager.Instance.Common.MenuManager.MyEventSystem.SetSelectedGameObject(selectable.gameObject);
        }
    }
}
