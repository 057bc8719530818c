/*
 * Checks the wrap-around arithmetic of Index, TA_SetIndex and Variables over an inclusive range
 * that starts above zero, and that an out-of-range set is refused.
 */
using UnityEngine;
using Xunit;

public class G16_DesignerVariablesTests : GameTest
{
    [Fact]
    public void G16_SetIndexActionAddsAndWrapsTheIndex()
    {
        var go = new GameObject("Index");
        var index = go.AddComponent<Index>();
        index.ClampIndex = true;
        index.MinIndex = 1;
        index.MaxIndex = 3;
        index.Value = 3;
        var action = go.AddComponent<TA_SetIndex>();
        action.Index = index;
        action.Change = TA_SetIndex.ChangeType.Add;
        action.Value = 3;

        // The range 1..3 holds three values, so 3 + 3 = 6 wraps to 3. The later 3 - 4 = -1 wraps
        // to 2.
        action.Trigger();

        Assert.Equal(3, index.PreviousValue);
        Assert.Equal(3, index.Value);
        action.Value = -4;
        action.Trigger();
        Assert.Equal(2, index.Value);
    }

    [Fact]
    public void G16_SetOutsideTheClampIsRefused()
    {
        var index = new GameObject("Index").AddComponent<Index>();
        index.ClampIndex = true;
        index.Value = 1;

        // With the clamp on, 5 is refused and the value keeps 1.
        index.SetIndex(5);

        Assert.Equal(1, index.Value);
    }

    [Fact]
    public void G16_VariablesWrapWithinARangeThatDoesNotStartAtZero()
    {
        var variables = new GameObject("Variables").AddComponent<Variables>();
        variables.ClampInt = true;
        variables.MinInt = 1;
        variables.MaxInt = 3;
        variables.Int = 3;

        // 3 + 1 = 4 wraps to 1. The next step, 1 - 4 = -3, wraps to 3.
        variables.AddInt(1);
        Assert.Equal(1, variables.Int);
        variables.AddInt(-4);
        Assert.Equal(3, variables.Int);
    }
}
