namespace NorvaDex.Interfaces
{
	public interface IMediator
	{
		// The notification ids this mediator handles.
		int[] ListNotificationInterests();

		void HandleNotification(int id, object body);
	}
}
