/*
 * Reads a student's homework data from the web service: extended details for a day, a resource
 * file as bytes, the assignment list, and behaviour-linked homework for a year. Each method awaits
 * a context from the provider first. Paths that name a student take it from the context's
 * StudentId, not from the studentId argument, which is only handed to the provider.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using ParentApp.Core.Contracts.DataServices.Administration.Students;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.Homework;
using ParentApp.Core.Models.WebServices.Administration.Students;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace ParentApp.Core.DataServices.Administration.Students
{
    public class HomeworkDataServices : IHomeworkDataServices
    {
        #region Private Fields
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        #endregion
        #region Constructors
        public HomeworkDataServices(
            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }
        #endregion
        public async Task<ExtendedHomeworkDetailsDTO> FindExtendedHomeworkDetailsAsync(DateTime dt, int studentId = -1, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            // The date goes in as day, month, year with no zero padding, so Day 5 and Month 3 give
            // the segments 5/3 before the year.
            var result = await _serviceExecutor.GetAsync<ExtendedHomeworkDetailsDTO>($"api/v1/qualedor/homework/extendeddetails/{context.StudentId}/{dt.Day}/{dt.Month}/{dt.Year}", context.ServiceToken);

            return result;
        }
        public async Task<byte[]> GetHomeworkResourceFileAsync(int homeworkResourceId, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);

            var result = await _serviceExecutor.GetAsync($"api/v1/qualedor/homework/resourceFile/{homeworkResourceId}", context.ServiceToken);

            // Strips the quotes of a JSON string body so the remaining text is bare base64 for
            // decoding.
            result = result.Replace("\"", "");

            return Convert.FromBase64String(result);
        }
        public async Task<QUALEDORAssignmentResponseDTO> GetHomeworkAssignmentListAsync()
        {
            var context= await _contextProvider.GetContextAsync();

            return await _serviceExecutor.GetAsync<QUALEDORAssignmentResponseDTO>($"api/v1/qualedor/assignments/{context.StudentId}", context.ServiceToken);
        }
        public async Task<IEnumerable<GetBehaviourHomeworkResponseModel>> GetHomeworkBehaviorDataAsync(int yearId)
        {
            var context = await _contextProvider.GetContextAsync();
            // Only the HomeworkList of the response is returned; a null response throws
            // NullReferenceException here, and the fixed trailing segments are sent unchanged for
            // every year.
            var result = await _serviceExecutor.GetAsync<GetBehaviourHomeworkResponseDTO>($"api/v1/qualedor/homework/behaviour/{context.StudentId}/{yearId}/999/1", context.ServiceToken);

            return result.HomeworkList;
        }
    }
}
