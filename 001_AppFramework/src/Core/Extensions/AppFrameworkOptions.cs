namespace AppFramework.Core.Extensions;

/// <summary>
/// The framework's settings, bound from the "AppFrameworkOptions" section of the app's
/// appsettings.json:
/// <code>
/// "AppFrameworkOptions": {
///   "DirectoryServerAddress": "http://127.0.0.1:5080",
///   "TermsAndConditionsAddress": "http://127.0.0.1:5080/proxy/config/TermsAndConditionsContent",
///   "LoggingOptions": {
///     "ApplicationName": "ParentApp",
///     "EventHubOptions": { "UseEventHub": false, "ConnectionString": "", "EventHubName": "" },
///     "ApplicationInsightsOptions": { "UseApplicationInsights": false, "InstrumentationKey": "" }
///   }
/// }
/// </code>
/// </summary>
public class AppFrameworkOptions
{
    /// <summary>
    /// Base address of the directory server that knows the schools: the schools an email is linked
    /// to, each school's server address and the password hash (see AuthenticationService).
    /// </summary>
    public string DirectoryServerAddress { get; set; }

    /// <summary>
    /// Address of the terms and conditions (HTML) that the Terms and Conditions page shows.
    /// </summary>
    public string TermsAndConditionsAddress { get; set; } = "https://www.parentportal.example/proxy/config/TermsAndConditionsContent";

    public LoggingOptions LoggingOptions { get; set; } = new();
}

public class LoggingOptions
{
    /// <summary>
    /// Written on every log event as the Application property.
    /// </summary>
    public string ApplicationName { get; set; }

    /// <summary>
    /// Null when the section is missing: no Event Hub output.
    /// </summary>
    public EventHubOptions? EventHubOptions { get; set; }

    /// <summary>
    /// Null when the section is missing: no Application Insights output.
    /// </summary>
    public ApplicationInsightsOptions? ApplicationInsightsOptions { get; set; }
}

public class EventHubOptions
{
    public bool UseEventHub { get; set; }

    public string ConnectionString { get; set; }

    public string EventHubName { get; set; }
}

public class ApplicationInsightsOptions
{
    public bool UseApplicationInsights { get; set; }

    /// <summary>
    /// The Application Insights connection string.
    /// </summary>
    public string InstrumentationKey { get; set; }
}
