/*
 * Asynchronous homework contract: extended homework details for a date, a resource file as raw
 * bytes, the assignment list, and behaviour homework data for a year id.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.Homework;
using ParentApp.Core.Models.WebServices.Administration.Students;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Administration.Students
{
    public interface IHomeworkDataServices
    {
        /// <summary>
        /// The date is the only required argument; studentId defaults to -1 and account to null, so
        /// callers may leave both out.
        /// </summary>
        Task<ExtendedHomeworkDetailsDTO> FindExtendedHomeworkDetailsAsync(DateTime dateTime, int studentId = -1, QUALEDORAccount account = null);

        Task<byte[]> GetHomeworkResourceFileAsync(int homeworkResourceId, QUALEDORAccount account = null);

        Task<QUALEDORAssignmentResponseDTO> GetHomeworkAssignmentListAsync();

        Task<IEnumerable<GetBehaviourHomeworkResponseModel>> GetHomeworkBehaviorDataAsync(int yearId);

    }
}
