/*
 * Builds debug settings UI by reflection. It lists the public instance and static fields of an
 * object, or of a type, and asks SettingsButtonUICreator for a control per field. Controls are
 * gathered under a group button named after the type. Fields the creator has no control for come
 * back null and are skipped. MonoBehaviours also get a button that turns the component on and off.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class ReflectionFieldRetriever
{
    /// <summary>
    /// Static fields are included even when an instance is passed, so they also show up in that
    /// instance's group.
    /// </summary>
    const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

    public static void CreateSettingsForAllFields(object obj, SettingsButtonUICreator settingsButton)
    {
        if (obj == null)
            return;

        FieldInfo[] fieldInfo = obj.GetType().GetFields(flags);
        // The group button is created before the fields are examined, so a type with no usable
        // fields still gets an empty group.
        var groupButton = settingsButton.CreateSettingsGroupButton(obj.GetType().Name);

        foreach (var field in fieldInfo)
        {
            // The Range attribute supplies the slider bounds; a float field without one gets no
            // control.
            RangeAttribute range = GetRangeAttributes(field, true);

            GameObject setting = null;
            setting = settingsButton.CreateUIElementForField(field, field.Name, obj, range);

            if (setting != null)
            {
                groupButton.AddSetting(setting);
            }
        }

        // Appended after all field controls.
        MonoBehaviour mono = obj as MonoBehaviour;
        if(mono != null)
        {
            var monoToggler = settingsButton.CreateSettingButtonToggler(mono);
            groupButton.AddSetting(monoToggler.gameObject);
        }
    }

    public static SettingsGroupButton CreateGroupButtonManually(SettingsButtonUICreator settingsButton, string buttonName)
    {
        return settingsButton.CreateSettingsGroupButton(buttonName);
    }

    /// <summary>
    /// The Func&lt;string&gt; is handed on to the button prefab's SettingsFunctionalityButton.
    /// </summary>
    public static void CreateDebugFunctionalityManually(SettingsButtonUICreator settingsButton, SettingsGroupButton groupButton, Func<string> action)
    {
        var go = settingsButton.CreateButtonWithFunctionality(action);
        groupButton.AddSetting(go);
    }

    public static void CreateSettingsForAllStaticFields(Type staticClass, SettingsButtonUICreator settingsButton)
    {
        FieldInfo[] fieldInfo = staticClass.GetFields(flags);
        var groupButton = settingsButton.CreateSettingsGroupButton(staticClass.Name);

        foreach (var field in fieldInfo)
        {
            RangeAttribute range = GetRangeAttributes(field, true);

            // Passes null as the instance, which is how reflection reads static fields.
            var setting = settingsButton.CreateUIElementForField(field, field.Name, null, range);

            if (setting != null)
            {
                groupButton.AddSetting(setting);
            }
        }
    }

    /// <summary>
    /// Returns the first Range attribute on the field, or null when it has none.
    /// </summary>
    static RangeAttribute GetRangeAttributes(FieldInfo field, bool inherit)
    {
        RangeAttribute[] attribs = field.GetCustomAttributes(typeof(RangeAttribute), inherit) as RangeAttribute[];
        if (attribs.Length == 0)
            return null;

        return attribs[0];
    }
}
