/*
 * Returns a student's detentions as a collection; studentId defaults to -1 and account to null.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Detentions;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Detentions
{
    public interface IDetentionDataServices
    {
		Task<ICollection<DetentionDTO>> GetDetentionsAsync(int studentId = -1, QUALEDORAccount account = null);
	}
}
