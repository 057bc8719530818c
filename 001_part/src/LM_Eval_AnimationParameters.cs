/*
 * Each frame, while ChangeFloat is ticked, copies Variables.Float into the Animator float
 * parameter named by NameOfFloat; the inspector shows that name field only then.
 */
using FullInspector;
using UnityEngine;

public class LM_Eval_AnimationParameters : BaseBehavior
{
    public Animator Animator;
    public Variables Variables;

    [InspectorDivider]
    public bool ChangeFloat;

    [InspectorShowIf( "ChangeFloat" )]
    [InspectorName( "Name" )]
    public string NameOfFloat = "";

    void Start()
    {
    }

    void Update()
    {
        if (ChangeFloat)
        {
            Animator.SetFloat( NameOfFloat, Variables.Float );
        }
    }
}
