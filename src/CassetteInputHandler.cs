/*
 * Overrides the pan and pan-completed hooks with empty bodies, so neither runs base InputHandler
 * logic.
 */
using System;
using TouchScript.Gestures.Simple;
using UnityEngine;

public class CassetteInputHandler : InputHandler
{

	protected override void pannedInternal(SimplePanGesture panGesture)
	{
	}

	protected override void panCompletedInternal(object sender, EventArgs args)
	{
	}
}
