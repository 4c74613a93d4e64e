/*
 * Bare panel: each override only calls its base method, and Update is empty.
 */
using UnityEngine;
using UnityEngine.UI;


public class StatMainPanel : BasePanel
{
    public override void Awake()
    {
        base.Awake();
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    private void Update()
    {
    }
}
