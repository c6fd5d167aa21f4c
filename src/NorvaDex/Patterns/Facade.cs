/*
 * Routes numbered notifications to registered mediators through one lazily made shared instance. A
 * mediator gets each id that its ListNotificationInterests returns.
 */
using System;
using System.Collections.Generic;
using NorvaDex.Interfaces;

namespace NorvaDex.Patterns
{
	public class Facade : IFacade
	{
		private static Facade _instance;
		private readonly List<IMediator> mediators = new List<IMediator>();

		public static IFacade Instance
		{
			get
			{
				if (_instance == null) {
					_instance = new Facade();
				}
				return _instance;
			}
		}

		// One mediator per class: registering another of the same class replaces the old one.
		public void RegisterMediator(IMediator mediator)
		{
			Type type = mediator.GetType();
			mediators.RemoveAll(m => m.GetType() == type);
			mediators.Add(mediator);
		}

		public void SendNotification(int id, object body = null)
		{
			// A copy is iterated so that a handler may register mediators while a notification is
			// being sent.
			foreach (IMediator mediator in mediators.ToArray()) {
				if (Array.IndexOf(mediator.ListNotificationInterests(), id) >= 0) {
					mediator.HandleNotification(id, body);
				}
			}
		}
	}
}
