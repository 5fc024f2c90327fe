/*
 * Fetches, deletes and downloads school announcements through a remote API on behalf of a contact.
 * Each method first asks the context provider for a web service context, which supplies the
 * contact id used in the URL and the service token sent with the call, then makes one request
 * through the service executor. Fetched announcements get their sender replaced by the selected
 * school's name, and attachments come back as decoded bytes.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.Announcements;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;

namespace ParentApp.Core.DataServices.QUALEDOR
{
    public class AnnouncementDataServices : IAnnouncementDataServices
    {
        private readonly IAppEnvironment _appEnvironment;
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;

        public AnnouncementDataServices(IServiceExecutor serviceExecutor, IDataServiceContextProvider contextProvider, IAppEnvironment appEnvironment)
        {
            _appEnvironment = appEnvironment;
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }
        public async Task<AnnouncementsDTO> GetAnnouncementsAsync(int studentId = -1, QUALEDORAccount account = null)
        {
            var webServiceContext = await _contextProvider.GetContextAsync(account, studentId: studentId);
            var schoolName = _appEnvironment.SelectedSchool.SchoolDTO.SchoolName;

            // The student id from the resolved context is sent as the text body, and the contact
            // id is part of the route.
            var announcements = await _serviceExecutor.PostAsync<string, AnnouncementsDTO>($"api/v1/qualedor/announcements/get/{webServiceContext.ContactId}", webServiceContext.StudentId.ToString(), webServiceContext.ServiceToken);

            // Every announcement's From is overwritten with the environment's selected school
            // name, whatever the server sent and whichever account was passed in.
            foreach (var ann in announcements.Announcements)
            {
                ann.From = schoolName;
            }

            return announcements;
        }

        public async Task RemoveAsync(int announcementId, QUALEDORAccount account = null)
        {
            var webServiceContext = await _contextProvider.GetContextAsync(account);

                await _serviceExecutor.DeleteAsync($"api/v1/qualedor/announcements/remove/{webServiceContext.ContactId}", announcementId, webServiceContext.ServiceToken);
        }

        public async Task<byte[]> GetAnnouncementDocumentAsync(AnnouncementAttachmentDTO announcementAttachmentDTO, QUALEDORAccount account = null)
        {
            var webServiceContext = await _contextProvider.GetContextAsync(account);

            var request = new Tuple<string, string>(announcementAttachmentDTO.AnnouncementAttachmentID.ToString(), announcementAttachmentDTO.AttachmentsType);

            var response = await _serviceExecutor.PostAsync<Tuple<string, string>>("api/v1/qualedor/announcements/getFile", request, webServiceContext.ServiceToken);

            // An empty body or the literal text null means there is no file, so null is returned
            // instead of attempting a decode.
            if (string.IsNullOrEmpty(response) || response == "null")
                return null;

            // Strips a jpg data URI prefix and all quote marks before decoding; for example
            // "data:image/jpg;base64,AAEC" becomes AAEC, which decodes to the bytes 0, 1, 2.
            return Convert.FromBase64String(response.Replace("data:image/jpg;base64,", "").Replace("\"", ""));
        }
    }
}
