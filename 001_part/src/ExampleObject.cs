/*
 * Holds two inspector flags that Player_State_Example reads when passed in on entry.
 */
using UnityEngine;

public class ExampleObject : MonoBehaviour
{
    public bool EnabledWhenCarryingObject = true;
    public bool PreventJumping = true;

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
