/*
 * Calls the school's ParentsEvening web API for the student and contact in the current data
 * service context. Booking, cancelling and taking suggestions only change an appointment's
 * BookedTimeSlot in memory. SaveChangesAsync then reads AppointmentId and BookedTimeSlot on each
 * appointment and posts a delete or a book request, so callers make their choices first and save
 * once. An AppointmentId of 0 marks an appointment the server has not stored yet.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Models.WebServices.Shared;
using ParentApp.Core.Constants;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Contracts.Managers.MyChild;
using ParentApp.Core.DataServices.Base;
using ParentApp.Core.Extensions;
using ParentApp.Core.Helpers;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.MyChild.ParentsEvening;
using ParentApp.Core.Models.WebServices.Diary;

namespace ParentApp.Core.Managers.MyChild
{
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
			// The context is fetched again on every call and supplies StudentId, ContactId and the
			// ServiceToken.
			var context = await _contextProvider.GetContextAsync();
			await _serviceExecutor.GetAsync(
				$"api/v1/ParentsEvening/qualedor/findParentsEvenings/{context.StudentId}",
				context.ServiceToken);
			return null;
		}

		public async Task<Models.MyChild.ParentsEvening.ParentsEvening> GetParentsEveningAsync(int parentsEveningId)
		{
			var context = await _contextProvider.GetContextAsync();
			await _serviceExecutor.GetAsync(
				$"api/v1/ParentsEvening/qualedor/findAppointments/{parentsEveningId}/{context.StudentId}/{context.ContactId}", 
				context.ServiceToken);

			var studentOptionTypeId = 20920;
			await _serviceExecutor.GetAsync(
				$"api/v1/ParentsEvening/qualedor/findTimeSlots/{parentsEveningId}/{studentOptionTypeId}/{context.ContactId}", 
				context.ServiceToken);

			return null;
		}

		public async Task UpdateAvailableTimeSlotsForAppointmentAsync(Models.MyChild.ParentsEvening.ParentsEvening parentsEvening, PEAppointment appointment)
		{
			var context = await _contextProvider.GetContextAsync();
			// The appointment's EmployeeId is the path segment, so the slots come from that
			// teacher's calendar, and AvailableTimeSlots is replaced with a new list each time.
			var timeSlots = await _serviceExecutor.GetAsync<TableContainer<PETimeSlotDTO>>(
				$"api/v1/ParentsEvening/qualedor/findTimeSlots/{parentsEvening.ParentsEveningId}/{appointment.EmployeeId}/{context.ContactId}",
				context.ServiceToken);

			// Only the slots still free can be booked.
			appointment.AvailableTimeSlots = timeSlots.Table
				.Where(t => t.IsAvailable)
				.Select(t => new PETimeSlot { AppointmentDate = t.AppointmentDate })
				.ToList();
		}

		/// <summary>
		/// Kept on the appointment until SaveChangesAsync sends it.
		/// </summary>
		public Task BookAppointmentAsync(Models.MyChild.ParentsEvening.ParentsEvening parentsEvening, PEAppointment appointment, PETimeSlot timeSlot)
		{
			// Overwrites any slot chosen before, and no request is sent here.
			appointment.BookedTimeSlot = timeSlot;
			return Task.CompletedTask;
		}

		/// <summary>
		/// Kept on the appointment until SaveChangesAsync sends it.
		/// </summary>
		public Task CancelAppointmentAsync(Models.MyChild.ParentsEvening.ParentsEvening parentsEvening, PEAppointment appointment)
		{
			// On a saved appointment this makes SaveChangesAsync send a delete; on an unsaved one
			// it only drops the choice.
			appointment.BookedTimeSlot = null;
			return Task.CompletedTask;
		}

		/// <summary>
		/// Asks the school for a slot with each teacher from the arrival time on, and books each
		/// suggestion into the matching appointment; SaveChangesAsync sends them.
		/// </summary>
		public async Task UpdateSuggestedAppointmentsAsync(Models.MyChild.ParentsEvening.ParentsEvening parentsEvening, PETimeSlot arrivalTime)
		{
			var context = await _contextProvider.GetContextAsync();
			// Hour and Minute are ints written without padding, so an arrival at 18:05 is sent as
			// 18_5.
			var suggestions = await _serviceExecutor.GetAsync<ICollection<PEQuickBookAppointmentDTO>>(
				$"api/v1/ParentsEvening/qualedor/autoBookFindSlots/{parentsEvening.ParentsEveningId}/{context.StudentId}/{context.ContactId}/{arrivalTime.AppointmentDate.Hour}_{arrivalTime.AppointmentDate.Minute}",
				context.ServiceToken);

			foreach (var suggestion in suggestions)
			{
				// An appointment matches on both teacher and subject, and only the first match is
				// used.
				var appointment = parentsEvening.Appointments.FirstOrDefault(a => a.EmployeeId == suggestion.EmployeeID && a.SubjectId == suggestion.SubjectID);
				// Saved appointments keep their slot, and suggestions with no matching appointment
				// are ignored.
				if (appointment != null && appointment.AppointmentId == 0)
				{
					appointment.BookedTimeSlot = new PETimeSlot { AppointmentDate = suggestion.AppointmentDate };
				}
			}
		}

		/// <summary>
		/// Sends the changes: a saved booking with no slot left is cancelled, and a chosen slot not
		/// saved yet is booked.
		/// </summary>
		public async Task SaveChangesAsync(Models.MyChild.ParentsEvening.ParentsEvening parentsEvening)
		{
			var context = await _contextProvider.GetContextAsync();
			// Requests are awaited one at a time in list order, so an exception stops the
			// appointments after it.
			foreach (var appointment in parentsEvening.Appointments)
			{
				// For example, AppointmentId 42 with no slot sends a delete for "42".
				if (appointment.AppointmentId > 0 && appointment.BookedTimeSlot == null)
				{
					await _serviceExecutor.PostAsync("api/v1/ParentsEvening/qualedor/deleteTimeSlot",
						new PEDeleteTimeSlotRequestDTO { parentsEveningAppointmentID = appointment.AppointmentId.ToString() },
						context.ServiceToken);
				}
				else if (appointment.AppointmentId == 0 && appointment.BookedTimeSlot != null)
				{
					await _serviceExecutor.PostAsync("api/v1/ParentsEvening/qualedor/bookTimeSlot",
						new PEBookRequestDTO
						{
							parentsEveningID = parentsEvening.ParentsEveningId,
							contactID = context.ContactId,
							studentID = context.StudentId,
							employeeID = appointment.EmployeeId,
							subjectID = appointment.SubjectId,
							appointmentDate = appointment.BookedTimeSlot.AppointmentDate,
							description = appointment.Description
						},
						context.ServiceToken);
				}
			}
		}
	}
}
