/*
 * Contract for requesting notification permission and setting the badge count.
 */
namespace ParentApp.Core.Contracts.AppServices
{
	public interface IRemoteNotificationService
	{
		void RequestPermission();
		void SetBadgeCount(int badgeCount);
	}
}
