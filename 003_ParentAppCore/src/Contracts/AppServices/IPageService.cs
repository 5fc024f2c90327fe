/*
 * Extends the base page service with a quick check-out value and its optional group type, both
 * readable and settable, plus an asynchronous call that presents a forced update.
 */
using AppFramework.Core.Contracts.AppServices;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.AppServices
{
	public interface IPageService : IPageServiceBase
    {
		QuickCheckOut QuickCheckOut { get; set; } 
		BRANELORGroupType? QuickCheckOutGroupType { get; set; }

		Task PresentForceUpdateAsync();
	}
}
