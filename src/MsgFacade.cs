using System;
using System.Collections.Generic;
using UnityEngine;

public class MsgFacade
{
	public enum MsgType
	{
		UpdatePromotionUrl = 0
	}

	private static List<MsgMediator> mediators = new List<MsgMediator> ();

	/// <summary>
	/// Sends the message.
	/// </summary>
	/// <param name="msgId">Message identifier.</param>
	/// <param name="body">Body.</param>
	public static void sendMsg (MsgType msgId, object body, Action action)
	{
		// Iterates backwards so null entries can be removed without skipping the next mediator.
		for (int i = mediators.Count - 1; i >= 0; i--) {
			if (mediators [i] == null) {
				mediators.RemoveAt (i);
				continue;
			}
			mediators [i].handleMsg (msgId, body, action);
		}
	}

	/// <summary>
	/// Registors the mediator.
	/// </summary>
	/// <param name="mediator">Mediator.</param>
	public static void registorMediator (MsgMediator mediator)
	{
		// Registering the same mediator twice is ignored, so each receives a message once.
		if (!mediators.Contains (mediator)) {
			mediators.Add (mediator);
		}
	}

	/// <summary>
	/// Removes the mediator.
	/// </summary>
	/// <param name="mediator">Mediator.</param>
	public static void removeMediator (MsgMediator mediator)
	{
		mediators.Remove (mediator);
	}
}
