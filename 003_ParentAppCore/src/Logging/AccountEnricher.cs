/*
 * Adds context to each Serilog event: a new LogId, ids from the selected account, app version,
 * build and a platform tag, the device id, and, for HTTP transaction events, a snapshot of network
 * connectivity. Enrich calls the helpers in a fixed order. Each helper has its own try with an
 * empty catch, so a failure in one still lets the later ones run, and the outer catch stops
 * enrichment from throwing into the logger. AddPropertyIfAbsent keeps any value the event already
 * carries.
 */
using System;
using AppFramework.Core.Constants;
using AppFramework.Core.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using Serilog.Core;
using Serilog.Events;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using Serilog;

namespace ParentApp.Core.Logging
{
	public class AccountEnricher : ILogEventEnricher
	{
		public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
		{
			try
			{
				// A new Guid for each event, so two events never share a LogId unless one was set
				// before enrichment.
				logEvent.AddPropertyIfAbsent(
					propertyFactory.CreateProperty("LogId", Guid.NewGuid().ToString()));

				AddAccountStoreDetails(logEvent, propertyFactory);

				AddAppInformation(logEvent, propertyFactory);

				AddDeviceId(logEvent, propertyFactory);

				AddConnectionInformation(logEvent, propertyFactory);
			}
			catch
			{

			}
		}

		private void AddAccountStoreDetails(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
		{
			try
			{
				// The store is looked up again on every event, so a missing registration skips
				// these ids without stopping the other helpers.
				var accountStore = WelnelorServiceProvider.ServiceProvider.GetService<IAccountStore>();

				if(accountStore == null)
				{
					return;
				}

				// The ids are added only while an account is selected, so events logged before
				// sign-in lack them.
				if (accountStore.HasSelectedAccount())
				{
					var account = accountStore.GetSelectedAccount();
					logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("SchoolId", account.AccountProfile.SchoolId));
					logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("UserId", account.AccountProfile.UserId));
					logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("StudentId", account.AccountProfile.StudentId));
				}
			}
			catch
			{

			}
		}

		private void AddDeviceId(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
		{
			try
			{
				var deviceService = WelnelorServiceProvider.ServiceProvider.GetService<IDeviceService>();

				if (deviceService != null)
				{
					logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("DeviceId", deviceService.GetDeviceId()));
				}
			}
			catch
			{

			}
		}

		private void AddAppInformation(LogEvent logEvent, ILogEventPropertyFactory propertyFactory) 
		{
			try
			{
				logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("AppVersion", AppInfo.Current.VersionString));
				logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("BuildVersion", AppInfo.Current.BuildString));

				logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("Platform", "android"));
			}
			catch
			{

			}
		}

		private void AddConnectionInformation(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
		{
			try
			{
				// Only a string held in a ScalarValue counts as an event name; any other shape
				// skips the connection snapshot.
				if (logEvent.Properties.TryGetValue("EventName", out var eventNameProperty)
					&& eventNameProperty is ScalarValue scalarValue)
				{
					var eventName = scalarValue.Value as string;
					if (eventName != null
						&& (eventName == AppEvent.HttpTransaction
						|| eventName == AppEvent.FailedHttpTransaction))
					{
						// Passing true to CreateProperty destructures this anonymous object, so
						// network access and profiles are logged as structured fields.
						var structure = new {
							NetworkAccess = Connectivity.Current.NetworkAccess,
							connectionProfiles = Connectivity.Current.ConnectionProfiles
						};
						logEvent.AddPropertyIfAbsent(
							propertyFactory.CreateProperty("ConnectionInfo", structure, true));

					}
				}
			}
			catch
			{

			}
		}
	}
}
