/*
 * Returns a student's dinner balance as a decimal; studentId defaults to -1 and account to null.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Dinner;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Administration.Students
{
    public interface IStudentDinnerDataServices
    {
        Task<decimal> GetDinnerBalanceAmountAsync(int studentId = -1, QUALEDORAccount account = null);
	}
}
