/*
 * Contract for registering mediators and sending them numbered notifications.
 */
namespace NorvaDex.Interfaces
{
	public interface IFacade
	{
		void RegisterMediator(IMediator mediator);

		void SendNotification(int id, object body = null);
	}
}
