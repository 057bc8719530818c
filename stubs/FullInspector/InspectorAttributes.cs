// Stand-in for the FullInspector Inspector* attributes (Full Inspector asset): inspector-only markers that keep their arguments.
using System;

namespace FullInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorShowIfAttribute : Attribute
    {
        public string ConditionalMemberName;
        public InspectorShowIfAttribute(string conditionalMemberName) { ConditionalMemberName = conditionalMemberName; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorHideIfAttribute : Attribute
    {
        public string ConditionalMemberName;
        public InspectorHideIfAttribute(string conditionalMemberName) { ConditionalMemberName = conditionalMemberName; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorTooltipAttribute : Attribute
    {
        public string Tooltip;
        public InspectorTooltipAttribute(string tooltip) { Tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorNameAttribute : Attribute
    {
        public string DisplayName;
        public InspectorNameAttribute(string displayName) { DisplayName = displayName; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorHeaderAttribute : Attribute
    {
        public string Header;
        public InspectorHeaderAttribute(string header) { Header = header; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorCommentAttribute : Attribute
    {
        public string Comment;
        public InspectorCommentAttribute(string comment) { Comment = comment; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorCategoryAttribute : Attribute
    {
        public string Category;
        public InspectorCategoryAttribute(string category) { Category = category; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorOrderAttribute : Attribute
    {
        public double Order;
        public InspectorOrderAttribute(double order) { Order = order; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorRangeAttribute : Attribute
    {
        public float Min;
        public float Max;
        public InspectorRangeAttribute(float min, float max) { Min = min; Max = max; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorMarginAttribute : Attribute
    {
        public int Margin;
        public InspectorMarginAttribute(int margin) { Margin = margin; }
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
