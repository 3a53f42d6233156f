/*
 * Yes/No popup that adds nothing of its own: each Unity callback only forwards to the
 * title-and-message popup base.
 */
using UnityEngine;

public class PopupYesNo : PopupTitleMessage
{

    //
    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start ()
    {
        base.Start();
	}
	
    //
    protected override void Update () {
        base.Update();
    }

}
