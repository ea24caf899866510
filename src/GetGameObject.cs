/*
 * PlayMaker action that stores the GameObject that owns the given component into a variable, then
 * finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("GameObject")]
public class GetGameObject : FsmStateAction
{
    [ObjectType(typeof(Component))]
    public FsmObject component;

    [RequiredField]
    [UIHint(UIHint.Variable)]
    public FsmGameObject storeGameObject;

    public override void OnEnter()
    {
        storeGameObject.Value = ((Component)component.Value).gameObject;
        Finish();
    }
}
