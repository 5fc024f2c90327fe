using AppFramework.Core.Classes;
using AppFramework.Core.Classes.SafeExecution;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Helpers;
using ParentApp.Core.Constants;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Contracts.Managers.DataCollection;
using ParentApp.Core.Contracts.Managers.MyChild;
using ParentApp.Core.DataServices.Base;
using ParentApp.Core.DataServices.DataCollection;
using ParentApp.Core.Extensions;
using ParentApp.Core.Helpers;
using ParentApp.Core.Localization;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.MyChild.ParentsEvening;
using ParentApp.Core.Models.ParentCare;
using ParentApp.Core.Models.ParentCare.DataCollection;
using ParentApp.Core.Services.Navigation;

namespace ParentApp.Core.Managers.MyChild
{
	/// <summary>
	/// Fetches parents' evening data for the student and contact in the current data-service
	/// context.
	/// </summary>
	public class ParentsEveningManager : IParentsEveningManager
	{
		private readonly IServiceExecutor _serviceExecutor;
		private readonly IDataServiceContextProvider _contextProvider;

		public ParentsEveningManager(IServiceExecutor serviceExecutor, 
			IDataServiceContextProvider contextProvider)
		{
			_serviceExecutor = serviceExecutor;
			_contextProvider = contextProvider;
		}

		public async Task<IEnumerable<Models.MyChild.ParentsEvening.ParentsEveningSummary>> GetParentsEveningsAsync()
		{
			// The context supplies the student id, contact id and service token that every request
			// path and call below depends on.
			var context = await _contextProvider.GetContextAsync();
			await _serviceExecutor.GetAsync(
				$"api/v1/ParentsEvening/qualedor/findParentsEvenings/{context.StudentId}",
				context.ServiceToken);
			return null;
		}

		public async Task<Models.MyChild.ParentsEvening.ParentsEvening> GetParentsEveningAsync(int parentsEveningId)
		{
			var context = await _contextProvider.GetContextAsync();
			// The appointments and time-slot requests run one after another, and both are awaited.
			// If the first throws, the second is never sent.
			await _serviceExecutor.GetAsync(
				$"api/v1/ParentsEvening/qualedor/findAppointments/{parentsEveningId}/{context.StudentId}/{context.ContactId}", 
				context.ServiceToken);

			// This value is the same for every call and fills the middle path segment of the
			// time-slot request.
			var studentOptionTypeId = 20920;
			await _serviceExecutor.GetAsync(
				$"api/v1/ParentsEvening/qualedor/findTimeSlots/{parentsEveningId}/{studentOptionTypeId}/{context.ContactId}", 
				context.ServiceToken);

			return null;
		}
	}
}
