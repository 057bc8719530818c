/*
 * Before calling the base Trigger, picks a random Value from MinRandom up to (but not including)
 * MaxRandomExclusive. With the defaults, that is 0 or 1. It can re-roll to avoid repeating the
 * previous value, then sets or adds the value to the Index as the base class does.
 */
using UnityEngine;

public class Ta_SetIndexRandom : TA_SetIndex {
    public int MinRandom;
    public int MaxRandomExclusive = 2;
    public bool AvoidRepeatingValues = true;
    int _previousValue;
    public override float Trigger() {
        Value = Random.Range(MinRandom, MaxRandomExclusive);
        if(AvoidRepeatingValues) {
            // Re-rolls at most 3 times, so a repeat is still possible. With the defaults, the
            // chance of a repeat is 1 in 16. _previousValue starts at 0 and is only updated while
            // AvoidRepeatingValues is set.
            for(int i = 0; i < 3; i++) {
                if(Value != _previousValue) {
                    break;
                }
                Value = Random.Range(MinRandom, MaxRandomExclusive);
            }
            _previousValue = Value;
        }

        return base.Trigger();
    }
}
