/*
 * Lists a student's announcements, removes one by id, and downloads an attachment's document bytes
 * from its DTO.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.Announcements;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.QUALEDOR
{
    public interface IAnnouncementDataServices
    {
		Task<AnnouncementsDTO> GetAnnouncementsAsync(int studentId = -1, QUALEDORAccount account = null);

		Task RemoveAsync(int announcementId, QUALEDORAccount account = null);

		Task<byte[]> GetAnnouncementDocumentAsync(AnnouncementAttachmentDTO announcementAttachmentDTO, QUALEDORAccount account = null);
	}
}
