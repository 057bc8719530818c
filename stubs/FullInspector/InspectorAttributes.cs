// Stand-in for the FullInspector Inspector* attributes (Full Inspector asset): inspector-only markers.
using System;

namespace FullInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorShowIfAttribute : Attribute
    {
        public InspectorShowIfAttribute(string conditionalMemberName) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorHideIfAttribute : Attribute
    {
        public InspectorHideIfAttribute(string conditionalMemberName) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorTooltipAttribute : Attribute
    {
        public InspectorTooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorNameAttribute : Attribute
    {
        public InspectorNameAttribute(string displayName) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorHeaderAttribute : Attribute
    {
        public InspectorHeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorCommentAttribute : Attribute
    {
        public InspectorCommentAttribute(string comment) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorCategoryAttribute : Attribute
    {
        public InspectorCategoryAttribute(string category) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorOrderAttribute : Attribute
    {
        public InspectorOrderAttribute(double order) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorRangeAttribute : Attribute
    {
        public InspectorRangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorMarginAttribute : Attribute
    {
        public InspectorMarginAttribute(int margin) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorButtonAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorDividerAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorIndentAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorDisabledAttribute : Attribute { }
}
