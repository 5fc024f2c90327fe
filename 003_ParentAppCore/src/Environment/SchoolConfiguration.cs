/*
 * Loads a school's configuration records and page list for one account and user, then builds the
 * sorted set of app menu modules and exposes each configuration entry as a typed property.
 * InitAsync must run first. It stores the account and user, replaces the configuration collection
 * that every property getter and helper reads, and fills AvailablePages, AnnouncementsPage,
 * ProductsPage, IsDinnerMenuEnabled and AppModules. Module building passes the enabled pages
 * through two name switches, then adds fixed modules decided by other pages, options, a
 * dinner-menu lookup for the current week and configuration flags, and finally orders everything
 * by SortOrder. RefreshAsync repeats the whole load with the stored account and user, and property
 * getters parse their value again on every read.
 */
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Environment;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.Configuration;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using PropertyChanged;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Contracts.DataServices.Dinner;
using Serilog;
using System.Diagnostics.CodeAnalysis;

namespace ParentApp.Core.Environment;

/// <summary>
/// State comes from the last InitAsync; the configuration properties read that state live on each
/// access rather than from a snapshot taken at init time.
/// </summary>
public class SchoolConfiguration : ISchoolConfiguration, INotifyPropertyChanged
{
    /// <summary>
    /// Kept by InitAsync so RefreshAsync can rebuild for the same user. InitAsync and
    /// IsAdmissionFormAsync read its SelectedStudent.StudentDTO flags, so calling
    /// IsAdmissionFormAsync before InitAsync dereferences null.
    /// </summary>
    private User _user;
    /// <summary>
    /// Stored alongside _user for RefreshAsync, whose early return treats a null account or user as
    /// meaning InitAsync has not run yet.
    /// </summary>
    private QUALEDORAccount _account;

    /// <summary>
    /// Set by InitAsync to the enabled page named exactly "Products", or null when no such page is
    /// enabled; the public setter lets callers overwrite it until the next InitAsync.
    /// </summary>
    public QUALEDORPageDTO ProductsPage { get; set; }
    /// <summary>
    /// Replaced with a new collection on every InitAsync rather than changed in place, so code
    /// holding an earlier instance keeps the old module list.
    /// </summary>
    public ObservableCollection<AppModule> AppModules { get; private set; }
    public QUALEDORPageDTO AnnouncementsPage { get; set; }
    /// <summary>
    /// Holds only the pages whose Enabled flag is set; the unfiltered list stays local to
    /// InitAsync, which still consults it for the Outstanding Payments title.
    /// </summary>
    public List<QUALEDORPageDTO> AvailablePages { get; private set; }
    /// <summary>
    /// Recomputed by InitAsync from the current week's dinner menu lookup and the feedback flag,
    /// and then used again to decide whether the Dinner module is added.
    /// </summary>
    public bool IsDinnerMenuEnabled { get; set; }

    private readonly IConfigurationDataServices _configurationDataServices;
    private readonly IUserDataServices _userDataServices;
    private readonly IDinnerDataServices _dinnerDataServices;

    /// <summary>
    /// Key/value records fetched for the account. Every GetConfiguration helper, and so every
    /// configuration property, scans this collection on each read. It is null until the first
    /// InitAsync, so reading a configuration property earlier fails inside FirstOrDefault with
    /// ArgumentNullException.
    /// </summary>
    private ICollection<QUALEDORConfiguration> _configurations;

    /// <summary>
    /// Only stores the services and loads nothing, so configuration reads are unusable until
    /// InitAsync completes.
    /// </summary>
    public SchoolConfiguration(IConfigurationDataServices configurationDataServices, IDinnerDataServices dinnerDataServices)
    {
        _configurationDataServices = configurationDataServices;
        _dinnerDataServices = dinnerDataServices;
    }

    /// <summary>
    /// Runs in a fixed order: configurations load before any property getter is read, because the
    /// dinner, detention and teachers checks below read configuration properties. Modules collect
    /// in a local list, and AppModules is assigned only at the very end, so a failure partway
    /// leaves the previous AppModules in place while _user, _account, _configurations and
    /// AvailablePages may already hold new values.
    /// </summary>
    public async Task InitAsync(QUALEDORAccount account, User user)
    {
        // Assigned before any awaited call, so if a fetch below throws, a later RefreshAsync
        // retries with these same values.
        _user = user;
        _account = account;
        // Must complete before the first configuration property read in this method, which is
        // QUALEDORDinnerMoneyModule_EnableDinnerDetailsFeedback in the dinner check.
        _configurations = await _configurationDataServices.GetSchoolConfigurationsAsync(account);
        var pages = await _configurationDataServices.GetPagesAsync();
        // Filtering here means every later lookup on AvailablePages, including both menu loops and
        // the Options, Exam and Detention checks, ignores disabled pages.
        AvailablePages = pages.Where(i => i.Enabled).ToList();
        // Names are compared with ordinal, case-sensitive Equals, so a page named "announcements"
        // does not match. The IsNullOrEmpty guard keeps a null Name from throwing, and
        // FirstOrDefault leaves the property null when nothing matches.
        AnnouncementsPage = AvailablePages.FirstOrDefault(p => !string.IsNullOrEmpty(p.Name) && p.Name.Equals("Announcements"));
        ProductsPage = AvailablePages.FirstOrDefault(p => !string.IsNullOrEmpty(p.Name) && p.Name.Equals("Products"));

        // Modules from both page loops and the fixed additions arrive here in sequence; that
        // sequence matters because the final OrderBy keeps arrival order among equal SortOrder
        // values.
        var appModules = new List<AppModule>();

        //Main Menu
        foreach (var page in AvailablePages)
        {
            // A module is created for every enabled page, but it is kept only when the switch
            // below recognises the page name; name and title come straight from the page record.
            var appModule = new AppModule
            {
                Name = page.Name,
                Title = page.Title
            };

            // Names recognised here get an icon and a main-menu SortOrder. Matching is exact and
            // case-sensitive, as a C# string switch is. The numbers leave gaps that the fixed
            // modules fill later: 2 for Outstanding Payments and 5 for Dinner.
            switch (page.Name)
            {
                case "WraparoundCareClubs":
                    appModule.Icon = "hand_holding_blue.png";
                    appModule.SortOrder = 1;
                    break;
                case "Trips":
                    appModule.Icon = "tree_palm_blue.png";
                    appModule.SortOrder = 3;
                    break;
                case "Clubs":
                    appModule.Icon = "cube_blue.png";
                    appModule.SortOrder = 4;
                    break;
                case "ImportantDocuments":
                    appModule.Icon = "file_circle_info_blue.png";
                    appModule.SortOrder = 6;
                    break;
                case "ParentEvening":
                    appModule.Icon = "users_blue.png";
                    appModule.SortOrder = 8;
                    break;
                // This is the only name in either switch that contains spaces, so the page name
                // must arrive spelled with spaces exactly as written.
                case "Data Collection Form":
                    appModule.Title = appModule.Title;
                    appModule.Icon = "file_circle_checked_blue.png";
                    appModule.SortOrder = 9;

                    // Retitles the module "Admission Form" only when both student flags are set,
                    // the same pair IsAdmissionFormAsync checks; with either flag false the page
                    // title is kept. This reads _user.SelectedStudent.StudentDTO, so it runs only
                    // when this page is enabled.
                    if (_user.SelectedStudent.StudentDTO.IsShowAdmissionForm && _user.SelectedStudent.StudentDTO.IsStudentInQUALEDORAdmissionGroups)
                        appModule.Title = "Admission Form";
                    break;

                default:
                    // continue skips the Add below, so pages not named in this switch produce no
                    // main-menu module; pages such as Behaviour are picked up by the second loop
                    // instead.
                    continue;
            }

            // Each page record adds at most one module per loop, but two enabled records with the
            // same recognised name would yield two modules.
            appModules.Add(appModule);
        }

        // Hard Coded Outstanding
        var outstandingPayment = pages.FirstOrDefault(m => !string.IsNullOrEmpty(m.Name) && m.Name.Equals("Products") && m.Enabled);
        // The Outstanding Payments module depends on the Products page being enabled, not on a
        // page of its own; the condition matches ProductsPage being non-null.
        if (outstandingPayment != null)
        {
            // Looked up in the unfiltered pages list, so an OutstandingPayments record can supply
            // the title even when that page is disabled.
            var outstandingPaymentPageSettings = pages.FirstOrDefault(m => !string.IsNullOrEmpty(m.Name) && m.Name.Equals("OutstandingPayments"));
            // Falls back to the literal "Outstanding Payments" only when no record with that name
            // exists at all.
            var title = outstandingPaymentPageSettings != null ? outstandingPaymentPageSettings.Title : "Outstanding Payments";
            // SortOrder 2 places it between the main-menu modules numbered 1 and 3.
            var appModule = new AppModule
            {
                Name = "OutstandingPayments",
                Title = title,
                Icon = "hourglass_clock_blue.png",
                SortOrder = 2
            };

            appModules.Add(appModule);
        }

        // Hard Coded DinnerMoney 

        var isDinnerMenuAvailable = false;
        // Computes this week's Monday. DayOfWeek counts Sunday as 0, so on a Wednesday (3) the
        // offset is -3 + 1 = -2, giving the Monday two days earlier; on a Monday (1) the offset is
        // 0. On a Sunday (0) the offset is +1, so the window starts on the following Monday.
        var startDateOfTheWeek = DateTime.Today.AddDays(-((int)DateTime.Today.DayOfWeek) + 1);
        // Six days after the start is the Sunday that closes the window, so the lookup covers
        // seven calendar days inclusive.
        var endDateOfTheWeek = startDateOfTheWeek.AddDays(6);
        // The result may be null or may lack DinnerMenuConfigSettings; the next check treats both
        // cases as menu selection unavailable.
        var dinnerMenuSelectionDTO = await _dinnerDataServices.FindStudentDinnerMenuDetails(startDateOfTheWeek, endDateOfTheWeek);

        // All four conditions must hold, and the null checks short-circuit before
        // SelectMenuEnabled is read. The last condition reads configuration, so a missing feedback
        // key logs an error and counts as false rather than throwing.
        if (dinnerMenuSelectionDTO != null && dinnerMenuSelectionDTO.DinnerMenuConfigSettings != null && dinnerMenuSelectionDTO.DinnerMenuConfigSettings.SelectMenuEnabled && QUALEDORDinnerMoneyModule_EnableDinnerDetailsFeedback)
        {
            isDinnerMenuAvailable = true;
        }

        // Assigned on every InitAsync, so a refresh can turn the flag off as well as on.
        IsDinnerMenuEnabled = isDinnerMenuAvailable;

        // Any one of the three conditions adds the Dinner module, so with the feedback flag true
        // it appears even when the student's ShowDinnerMoney is false and no menu is selectable.
        if (_user.SelectedStudent.StudentDTO.ShowDinnerMoney || QUALEDORDinnerMoneyModule_EnableDinnerDetailsFeedback || IsDinnerMenuEnabled)
        {
            var appModule = new AppModule
            {
                Name = AppModule.Dinner,
                Title = "Dinner",
                Icon = "plate_utensils_blue.png",
                SortOrder = 5
            };

            appModules.Add(appModule);
        }

        //Academics Menu
        foreach (var page in AvailablePages)
        {
            var appModule = new AppModule
            {
                Name = page.Name,
                Title = page.Title
            };

            // Second pass over the same enabled pages for the academic modules. The two switches
            // share no names, so a page yields a module from at most one of the loops.
            switch (page.Name)
            {
                case "Behaviour":
                    appModule.Icon = "eye_blue.png";
                    appModule.SortOrder = 1;
                    break;

                case "Homework":
                    appModule.Icon = "book_open_blue.png";
                    appModule.SortOrder = 2;
                    break;

                case "AcademicCalendar":
                    appModule.Icon = "calendar_clock_blue.png";
                    appModule.SortOrder = 4;
                    break;

                case "Attendance":
                    appModule.Icon = "user_graduate_blue.png";
                    appModule.SortOrder = 5;
                    break;

                // Timetable shares its icon and SortOrder 5 with Attendance; since the final
                // OrderBy is stable, the two keep the order in which their pages appear in
                // AvailablePages.
                case "Timetable":
                    appModule.Icon = "user_graduate_blue.png";
                    appModule.SortOrder = 5;
                    break;

                case "Reports":
                    appModule.Icon = "file_invoice_blue.png";
                    appModule.SortOrder = 7;
                    break;

                case "OnReport":
                    appModule.Icon = "file_circle_info.png";
                    appModule.SortOrder = 8;
                    break;

                case "ParentalConsents":
                    // The module is skipped when the student's HasParentConsents compares equal to
                    // false; otherwise it is added like the other pages.
                    if (_user.SelectedStudent.StudentDTO.HasParentConsents == false) continue;
                    appModule.Icon = "file_circle_checked_blue.png";
                    appModule.SortOrder = 9;
                    break;

                default:
                    // Unrecognised names, including every name already handled by the first loop,
                    // are skipped here.
                    continue;
            }

            appModules.Add(appModule);
        }

        //load options
        var viewOptions = (await _configurationDataServices.GetOptionsAsync()).FirstOrDefault(x => !string.IsNullOrEmpty(x.QUALEDORViewOnly) && !x.QUALEDORViewOnly.Equals("None"));
        // The Options module needs both an enabled Options page and at least one option whose
        // QUALEDORViewOnly is non-empty and not exactly "None"; options are fetched from the
        // service on every InitAsync.
        var optionsPage = AvailablePages.FirstOrDefault(p => !string.IsNullOrEmpty(p.Name) && p.Name.Equals("Options"));
        if (viewOptions != null && optionsPage != null)
        {
            var appModule = new AppModule
            {
                Name = "Options",
                Title = "Options",
                Icon = "file_circle_checked_blue.png",
                SortOrder = 10
            };

            appModules.Add(appModule);
        }

        // Either exam page being enabled is enough for one combined Exam module. Neither switch
        // above names these pages, so they never become separate modules.
        var examResultsPage = AvailablePages.FirstOrDefault(p => !string.IsNullOrEmpty(p.Name) && p.Name.Equals("ExamResults"));
        var examTimetablePage = AvailablePages.FirstOrDefault(p => !string.IsNullOrEmpty(p.Name) && p.Name.Equals("ExamTimetable"));
        if (examResultsPage != null || examTimetablePage != null)
        {
            var appModule = new AppModule
            {
                Name = AppModule.Exam,
                Title = "Exam",
                Icon = "file_pen_blue.png",
                SortOrder = 6
            };

            appModules.Add(appModule);
        }

        var detentionPage = AvailablePages.FirstOrDefault(p => !string.IsNullOrEmpty(p.Name) && p.Name.Equals(AppModule.Detention));
        if (detentionPage != null)
        {
            var appModule = new AppModule
            {
                Name = AppModule.Detention,
                Title = GetConfigurationString("QUALEDORDetentionsTitle"),
                Icon = "calendar_circle_exclamation_duatone_pb500.png",
                SortOrder = 6
            };
            appModules.Add(appModule);
        }

        // Reading this property parses configuration; a missing key logs an error and yields
        // false, which leaves the Teachers module out.
        if (QUALEDORClassListPanelPopupAllowMessageTeacherDirectly)
        {
            appModules.Add(new AppModule
            {
                Name = "Teachers",
                Title = "Teachers",
                Icon = "graduation_cap_duatone_pb500.png",
                SortOrder = 6
            });
        }

        // Several modules share numbers: Exam, Detention and Teachers are all 6, and
        // WraparoundCareClubs and Behaviour are both 1. OrderBy is stable, so ties keep insertion
        // order: main-menu pages first, then Outstanding Payments and Dinner, academic pages, then
        // Options, Exam, Detention and Teachers.
        AppModules = appModules.OrderBy(i => i.SortOrder).ToObservableCollection();

    }

    /// <summary>
    /// Rebuilds everything, refetching configurations, pages, options and the dinner menu, with the
    /// account and user from the last InitAsync.
    /// </summary>
    public async Task RefreshAsync()
    {
        // Before any InitAsync both fields are null, so a refresh then returns quietly instead of
        // failing.
        if (_account == null || _user == null)
            return;

        await InitAsync(_account, _user);
    }

    #region Helper Methods

    /// <summary>
    /// Returns the raw KeyValue unchanged, even when it is null or empty; only a missing key is
    /// treated as an error.
    /// </summary>
    private string GetConfigurationString(string key)
    {
        // Key matching is exact and case-sensitive, because == on strings is ordinal. With
        // duplicate keys the first record in collection order wins. Every helper below repeats
        // this same lookup.
        var conf = _configurations.FirstOrDefault(c => !string.IsNullOrEmpty(c.KeyName) && c.KeyName == key);

        // Unlike GetConfigurationBool, a missing key throws, and the exception reaches whatever
        // reads the property, including InitAsync for the detention title.
        if (conf == null)
            throw new Exception("Can't parse configuration for " + key);

        return conf.KeyValue;
    }

    /// <summary>
    /// With isAdmission the key gets an "_Admission" suffix, so "QUALEDORStudentPersonalEmailVisible"
    /// becomes "QUALEDORStudentPersonalEmailVisible_Admission". Unlike the other helpers, a missing key
    /// does not throw. It logs an error and returns false, which leaves an unconfigured form field
    /// hidden, not required and not editable. A present value must read "true" or "false" in any
    /// letter case; values such as "1" or "yes" make bool.Parse throw FormatException.
    /// </summary>
    private bool GetConfigurationBool(string key, bool isAdmission = false)
    {
        if (isAdmission)
        {
            key = key + "_Admission";
        }

        var conf = _configurations.FirstOrDefault(c => !string.IsNullOrEmpty(c.KeyName) && c.KeyName == key);

        if (conf == null)
        {
            // Logged through the global Serilog logger with this class as source context. Nothing
            // is cached, so the error repeats on every read of the property.
            Serilog.Log.Logger.ForContext<SchoolConfiguration>().Error("Can't parse configuration for " + key + " and returning false");
            return false; // temporary fix for dynamic forms widget, as some flags are missding from admission forms.
        }

        return bool.Parse(conf.KeyValue);
    }

    /// <summary>
    /// Backs the deposit amount properties; a missing key throws.
    /// </summary>
    private decimal GetConfigurationDecimal(string key)
    {
        var conf = _configurations.FirstOrDefault(c => !string.IsNullOrEmpty(c.KeyName) && c.KeyName == key);

        if (conf == null)
            throw new Exception("Can't parse configuration for " + key);

        // Parses with invariant culture, so "12.50" reads as 12.50 on any device locale. The comma
        // is the invariant group separator and the default number style allows it, so "12,50"
        // becomes 1250 rather than failing.
        return decimal.Parse(conf.KeyValue, CultureInfo.InvariantCulture);
    }

    private int GetConfigurationInt(string key)
    {
        var conf = _configurations.FirstOrDefault(c => !string.IsNullOrEmpty(c.KeyName) && c.KeyName == key);

        if (conf == null)
            throw new Exception("Can't parse configuration for " + key);

        // Unlike the decimal helper, this uses the current culture and the default integer style,
        // which accepts only surrounding whitespace, an optional sign and digits: "5" parses,
        // while "5.0" throws FormatException.
        return int.Parse(conf.KeyValue);
    }

    private DateTime GetConfigurationDate(string key)
    {
        var conf = _configurations.FirstOrDefault(c => !string.IsNullOrEmpty(c.KeyName) && c.KeyName == key);

        if (conf == null)
            throw new Exception("Can't parse configuration for " + key);

        // DateTime.Parse uses the device's current culture, so the same stored text can be read
        // with day and month swapped on devices with different locales, or can fail to parse; no
        // invariant culture is passed here as it is for decimals.
        return DateTime.Parse(conf.KeyValue);
    }

    private List<bool> GetConfigurationBoolsFromCommaSeperatedString(string key)
    {
        var conf = _configurations.FirstOrDefault(c => !string.IsNullOrEmpty(c.KeyName) && c.KeyName == key);

        if (conf == null)
            throw new Exception("Can't parse configuration for " + key);

        // Each comma-separated item goes through bool.Parse, which ignores surrounding whitespace,
        // so "true, false,true" gives [true, false, true]. Any other token, such as "1", throws
        // FormatException, and so does the empty item left by a trailing comma.
        return conf.KeyValue.Split(',').Select(bool.Parse).ToList();
    }

    private List<string> GetConfigurationStringsFromCommaSeperatedString(string key)
    {
        var conf = _configurations.FirstOrDefault(c => !string.IsNullOrEmpty(c.KeyName) && c.KeyName == key);

        if (conf == null)
            throw new Exception("Can't parse configuration for " + key);

        // Items are neither trimmed nor filtered: "A, B" gives "A" and " B", and an empty KeyValue
        // gives a list holding one empty string.
        return conf.KeyValue.Split(',').ToList();
    }

    public async Task<bool> IsAdmissionFormAsync()
    {
        // Uses the same two student flags as the Admission Form title in InitAsync. It completes
        // synchronously and reads _user, so it needs a prior InitAsync.
        return _user.SelectedStudent.StudentDTO.IsShowAdmissionForm && _user.SelectedStudent.StudentDTO.IsStudentInQUALEDORAdmissionGroups;
    }

    #endregion 

    #region QUALEDOR Configurations

    /*
     * QUALEDORReportsModule_DisplayYearTermDetailsOnFileName. This option can be set from the configurations and determines if headter information should be displayed on file name in report module 
     */
    public bool QUALEDORReportsModule_DisplayYearTermDetailsOnFileName => GetConfigurationBool("QUALEDORReportsModule_DisplayYearTermDetailsOnFileName");

    /// <summary>
    /// Every configuration property below is computed on each read by scanning _configurations and
    /// parsing again. Missing boolean keys log and return false; missing string, int, decimal, date
    /// and list keys throw.
    /// </summary>
    public bool QUALEDORReportsModuleEnableParentComments => GetConfigurationBool("QUALEDORReportsModuleEnableParentComments");

    public bool QUALEDOREnablePreferredCommunicationLanguageParents => GetConfigurationBool("QUALEDOREnablePreferredCommunicationLanguageParents");

    public bool QUALEDORGeneralModule_ShowPreferredName => GetConfigurationBool("QUALEDORGeneralModule_ShowPreferredName");

    public bool QUALEDORNotificationSettingsEnableContactSchool => GetConfigurationBool("QUALEDORNotificationSettingsEnableContactSchool");

    public bool QUALEDORHomeworkModuleShowSubmittedWork => GetConfigurationBool("QUALEDORHomeworkModuleShowSubmittedWork");

    public bool QUALEDORHomeworkModuleShowScore => GetConfigurationBool("QUALEDORHomeworkModuleShowScore");

    public bool QUALEDORHomeworkModuleShowStudentComment => GetConfigurationBool("QUALEDORHomeworkModuleShowStudentComment");

    public bool QUALEDORHomeworkModuleShowTeacherComment => GetConfigurationBool("QUALEDORHomeworkModuleShowTeacherComment");

    public bool QUALEDORHomeworkModuleShowAssignedBy => GetConfigurationBool("QUALEDORHomeworkModuleShowAssignedBy");

    public bool QUALEDORHomeworkModuleShowResources => GetConfigurationBool("QUALEDORHomeworkModuleShowResources");

    /// <summary>
    /// Label text is returned exactly as stored; a missing label key throws when the view reads
    /// this property.
    /// </summary>
    public string QUALEDORHomeworkModuleHomeworkTitleLabel => GetConfigurationString("QUALEDORHomeworkModuleHomeworkTitleLabel");

    public string QUALEDORHomeworkModuleHomeworkDescriptionLabel => GetConfigurationString("QUALEDORHomeworkModuleHomeworkDescriptionLabel");

    public string QUALEDORHomeworkModuleAssignedDateLabel => GetConfigurationString("QUALEDORHomeworkModuleAssignedDateLabel");

    public string QUALEDORHomeworkModuleDueDateLabel => GetConfigurationString("QUALEDORHomeworkModuleDueDateLabel");

    public string QUALEDORHomeworkModuleShowResourcesLabel => GetConfigurationString("QUALEDORHomeworkModuleShowResourcesLabel");

    public string QUALEDORHomeworkModuleShowAssignedByLabel => GetConfigurationString("QUALEDORHomeworkModuleShowAssignedByLabel");

    public string QUALEDORHomeworkModuleShowScoreLabel => GetConfigurationString("QUALEDORHomeworkModuleShowScoreLabel");

    public string QUALEDORHomeworkModuleShowSubmittedWorkLabel => GetConfigurationString("QUALEDORHomeworkModuleShowSubmittedWorkLabel");

    public string QUALEDORHomeworkModuleShowTeacherCommentLabel => GetConfigurationString("QUALEDORHomeworkModuleShowTeacherCommentLabel");

    public string QUALEDORHomeworkModuleShowStudentCommentLabel => GetConfigurationString("QUALEDORHomeworkModuleShowStudentCommentLabel");

    public string QUALEDORParentalConsentModuleNoDataExistMessage => GetConfigurationString("QUALEDORParentalConsentModuleNoDataExistMessage");

    public bool QUALEDORBehaviourShowTotalPointsYTD => GetConfigurationBool("QUALEDORBehaviourShowTotalPointsYTD");

    public bool QUALEDORBehaviourShowTotalPointsAllTime => GetConfigurationBool("QUALEDORBehaviourShowTotalPointsAllTime");

    /// <summary>
    /// Returned as one raw string; any splitting of the IDs is left to the reader.
    /// </summary>
    public string QUALEDORBehaviourShowSelectedActionIDs => GetConfigurationString("QUALEDORBehaviourShowSelectedActionIDs");

    public string QUALEDORBehaviourModuleEventTypesPositiveText => GetConfigurationString("QUALEDORBehaviourModuleEventTypesPositiveText");

    public string QUALEDORBehaviourModuleEventTypesNegativeText => GetConfigurationString("QUALEDORBehaviourModuleEventTypesNegativeText");

    public string QUALEDORBehaviourModuleEventTypesNaturalText => GetConfigurationString("QUALEDORBehaviourModuleEventTypesNaturalText");

    /// <summary>
    /// Prepends "#" to the stored value, so "1E90FF" is returned as "#1E90FF".
    /// </summary>
    public string QUALEDORBehaviourModuleEventTypesPositiveColor => "#" + GetConfigurationString("QUALEDORBehaviourModuleEventTypesPositiveColor");

    public string QUALEDORBehaviourModuleEventTypesNaturalColor => "#" + GetConfigurationString("QUALEDORBehaviourModuleEventTypesNaturalColor");

    public string QUALEDORBehaviourModuleEventTypesNegativeColor => "#" + GetConfigurationString("QUALEDORBehaviourModuleEventTypesNegativeColor");

    public string QUALEDORBehaviourModuleEventTooltipInformation => GetConfigurationString("QUALEDORBehaviourModuleEventTooltipInformation");

    /// <summary>
    /// InitAsync reads this same key through GetConfigurationString for the Detention module title.
    /// </summary>
    public string QUALEDORDetentionsTitle => GetConfigurationString("QUALEDORDetentionsTitle");

    public string QUALEDORDetentionsSubTitle => GetConfigurationString("QUALEDORDetentionsSubTitle");

    /// <summary>
    /// InitAsync reads this twice, once for the dinner-menu flag and once for the Dinner module
    /// decision, and each read parses the configuration again.
    /// </summary>
    public bool QUALEDORDinnerMoneyModule_EnableDinnerDetailsFeedback => GetConfigurationBool("QUALEDORDinnerMoneyModule_EnableDinnerDetailsFeedback");

    public bool QUALEDOROnlinePaymentModuleEnabled => GetConfigurationBool("QUALEDOROnlinePaymentModuleEnabled");

    public bool QUALEDORHomeworkModuleHomeworkModeIsExtended => GetConfigurationBool("QUALEDORHomeworkModuleHomeworkModeIsExtended");

    public bool MCASoffice365OrGoogleAssignmentsEnabled => GetConfigurationBool("MCASoffice365OrGoogleAssignmentsEnabled");

    public bool QUALEDORParentsEveningSettingsAllowParentTeacherCommunication => GetConfigurationBool("QUALEDORParentsEveningSettingsAllowParentTeacherCommunication");

    public bool QUALEDORAllowParentToParentalConsentEnabled => GetConfigurationBool("QUALEDORAllowParentToParentalConsentEnabled");

    public string QUALEDORParentalConsentModuleRevokesAreNotAllowedMessage => GetConfigurationString("QUALEDORParentalConsentModuleRevokesAreNotAllowedMessage");

    /// <summary>
    /// The property name differs from the key it reads,
    /// QUALEDOROnlinePaymentConfiguration_EnablePaypointPayments.
    /// </summary>
    public bool QUALEDORPayPointEnabled => GetConfigurationBool("QUALEDOROnlinePaymentConfiguration_EnablePaypointPayments");

    public string QUALEDORHomeworkModule_HomeworkStatusType_Completed_Text => GetConfigurationString("QUALEDORHomeworkModule_HomeworkStatusType_Completed_Text");

    public string QUALEDORHomeworkModule_HomeworkStatusType_Missed_Text => GetConfigurationString("QUALEDORHomeworkModule_HomeworkStatusType_Missed_Text");

    public string QUALEDORHomeworkModule_HomeworkStatusType_NotCompleted_Text => GetConfigurationString("QUALEDORHomeworkModule_HomeworkStatusType_NotCompleted_Text");

    /// <summary>
    /// Homework colours are returned as stored, without the "#" prefix the behaviour colours get.
    /// </summary>
    public string QUALEDORHomeworkModule_HomeworkStatusType_NotCompleted_BackgroundColour => GetConfigurationString("QUALEDORHomeworkModule_HomeworkStatusType_NotCompleted_BackgroundColour");

    public string QUALEDORHomeworkModule_HomeworkStatusType_Missed_BackgroundColour => GetConfigurationString("QUALEDORHomeworkModule_HomeworkStatusType_Missed_BackgroundColour");

    public string QUALEDORHomeworkModule_HomeworkStatusType_Completed_BackgroundColour => GetConfigurationString("QUALEDORHomeworkModule_HomeworkStatusType_Completed_BackgroundColour");

    public string QUALEDORHomeworkModule_HomeworkStatusType_Completed_TextColour => GetConfigurationString("QUALEDORHomeworkModule_HomeworkStatusType_Completed_TextColour");

    public string QUALEDORHomeworkModule_HomeworkStatusType_Missed_TextColour => GetConfigurationString("QUALEDORHomeworkModule_HomeworkStatusType_Missed_TextColour");

    public string QUALEDORHomeworkModule_HomeworkStatusType_NotCompleted_TextColour => GetConfigurationString("QUALEDORHomeworkModule_HomeworkStatusType_NotCompleted_TextColour");

    /// <summary>
    /// Parsed with int.Parse, so the stored value must be a whole number.
    /// </summary>
    public int QUALEDORClubBasketReservationDuration => GetConfigurationInt("QUALEDORClubBasketReservationDuration");

    public int QUALEDORTripsBasketReservationDuration => GetConfigurationInt("QUALEDORTripsBasketReservationDuration");

    public bool QUALEDOROnlinePaymentConfiguration_PreventNegativeBalance => GetConfigurationBool("QUALEDOROnlinePaymentConfiguration_PreventNegativeBalance");

    public bool QUALEDORDinnerMoneyModule_EnableAdvanceDinnerMenuDaysNumber => GetConfigurationBool("QUALEDORDinnerMoneyModule_EnableAdvanceDinnerMenuDaysNumber");

    /// <summary>
    /// Read independently of the enabling flag above; when this key is absent the read throws,
    /// since the int helper has no fallback.
    /// </summary>
    public int QUALEDORDinnerMoneyModule_AdvanceDinnerMenuDaysNumber => GetConfigurationInt("QUALEDORDinnerMoneyModule_AdvanceDinnerMenuDaysNumber");

    public bool QUALEDORDinnerMoneyModule_EnableAdvanceTimeDinnerMenuDate => GetConfigurationBool("QUALEDORDinnerMoneyModule_EnableAdvanceTimeDinnerMenuDate");

    /// <summary>
    /// Uses the culture-dependent parse in GetConfigurationDate.
    /// </summary>
    public DateTime QUALEDORDinnerMoneyModule_AdvanceTimeDinnerMenuDate => GetConfigurationDate("QUALEDORDinnerMoneyModule_AdvanceTimeDinnerMenuDate");

    public bool QUALEDORDinnerMoneyModule_NegativeBalanceIsNotAllowed => GetConfigurationBool("QUALEDORDinnerMoneyModule_NegativeBalanceIsNotAllowed");

    public bool QUALEDORApplyMinimumDinnerDeposit => GetConfigurationBool("QUALEDORApplyMinimumDinnerDeposit");

    /// <summary>
    /// Invariant-culture decimal parse; a missing key throws even when
    /// QUALEDORApplyMinimumDinnerDeposit is false.
    /// </summary>
    public decimal QUALEDORMinimumDinnerDepositAmount => GetConfigurationDecimal("QUALEDORMinimumDinnerDepositAmount");

    public bool QUALEDOROnlinePaymentConfiguration_EnableOfflinePurchases => GetConfigurationBool("QUALEDOROnlinePaymentConfiguration_EnableOfflinePurchases");

    public string QUALEDOROnlinePaymentConfiguration_EnableOfflinePurchaseMessage => GetConfigurationString("QUALEDOROnlinePaymentConfiguration_EnableOfflinePurchaseMessage");

    public bool IncludeLateIntoPresentFigure => GetConfigurationBool("IncludeLateIntoPresentFigure");

    /// <summary>
    /// Split on commas with no trimming, as in GetConfigurationStringsFromCommaSeperatedString.
    /// </summary>
    public List<string> QUALEDORTimetableModuleVisiblePeriods => GetConfigurationStringsFromCommaSeperatedString("QUALEDORTimetableModuleVisiblePeriods");

    public List<string> QUALEDORAttendanceModuleVisiblePeriods => GetConfigurationStringsFromCommaSeperatedString("QUALEDORAttendanceModuleVisiblePeriods");

    public List<string> QUALEDORAttendanceModulePresentAttendance => GetConfigurationStringsFromCommaSeperatedString("QUALEDORAttendanceModulePresentAttendance");

    public List<string> QUALEDORAttendanceModuleAuthorisedAbsentAttendance => GetConfigurationStringsFromCommaSeperatedString("QUALEDORAttendanceModuleAuthorisedAbsentAttendance");

    public List<string> QUALEDORAttendanceModuleUnauthorisedAbsentAttendance => GetConfigurationStringsFromCommaSeperatedString("QUALEDORAttendanceModuleUnauthorisedAbsentAttendance");

    public List<string> QUALEDORAttendanceModuleNotTakenAttendance => GetConfigurationStringsFromCommaSeperatedString("QUALEDORAttendanceModuleNotTakenAttendance");

    public List<string> QUALEDORAttendanceModuleLateAttendance => GetConfigurationStringsFromCommaSeperatedString("QUALEDORAttendanceModuleLateAttendance");

    public List<string> QUALEDORAttendanceModuleCancelledAttendance => GetConfigurationStringsFromCommaSeperatedString("QUALEDORAttendanceModuleCancelledAttendance");

    /// <summary>
    /// Positions 0, 1 and 2 of one value hold positive, negative and neutral visibility:
    /// "true,false,true" shows the positive and neutral legends and hides the negative one. With
    /// fewer items the indexer throws ArgumentOutOfRangeException, and each of the three properties
    /// splits and parses the whole value again.
    /// </summary>
    public bool IsBehaviourPositiveLegendVisible => GetConfigurationBoolsFromCommaSeperatedString("QUALEDORBehaviourModuleVisibleEvents")[0];

    public bool IsBehaviourNegativeLegendVisible => GetConfigurationBoolsFromCommaSeperatedString("QUALEDORBehaviourModuleVisibleEvents")[1];

    public bool IsBehaviourNeutralLegendVisible => GetConfigurationBoolsFromCommaSeperatedString("QUALEDORBehaviourModuleVisibleEvents")[2];

    public string QUALEDORAnnouncementModuleNoDataExistMessage => GetConfigurationString("QUALEDORAnnouncementModuleNoDataExistMessage");

    public string QUALEDORAnnouncementModuleNoDataExistMessageColour => GetConfigurationString("QUALEDORAnnouncementModuleNoDataExistMessageColour");

    /// <summary>
    /// The key spells "Wraparoundcare" with a lower-case c while the property name uses
    /// "WraparoundCare"; key matching is case-sensitive, so the stored key must use the lower-case
    /// form.
    /// </summary>
    public bool QUALEDORWraparoundCareClubsModuleApplyMinimumDeposit => GetConfigurationBool("QUALEDORWraparoundcareClubsModuleApplyMinimumDeposit");

    public decimal QUALEDORWraparoundCareClubsModuleDepositAmount => GetConfigurationDecimal("QUALEDORWraparoundcareClubsModuleDepositAmount");

    public string QUALEDORClubsModuleNoDataMessage => GetConfigurationString("QUALEDORClubsModuleNoDataMessage");

    public string QUALEDORClubsModuleNoDataMessageColour => GetConfigurationString("QUALEDORClubsModuleNoDataMessageColour");

    public string QUALEDORTripsModuleNoDataMessage => GetConfigurationString("QUALEDORTripsModuleNoDataMessage");

    public string QUALEDORTripsModuleNoDataMessageColour => GetConfigurationString("QUALEDORTripsModuleNoDataMessageColour");

    public string QUALEDORWraparoundcareClubsModuleNoDataMessage => GetConfigurationString("QUALEDORWraparoundcareClubsModuleNoDataMessage");

    public string QUALEDORWraparoundcareClubsModuleNoDataMessageColour => GetConfigurationString("QUALEDORWraparoundcareClubsModuleNoDataMessageColour");

    public bool QUALEDORExamResultsCourseworksEnabled => GetConfigurationBool("QUALEDORExamResultsCourseworksEnabled");

    public bool QUALEDORExamResultsForecastsEnabled => GetConfigurationBool("QUALEDORExamResultsForecastsEnabled");

    public bool QUALEDORExamResultsTitle => GetConfigurationBool("QUALEDORExamResultsTitle");

    public bool QUALEDORExamResultsSubtitle => GetConfigurationBool("QUALEDORExamResultsSubtitle");

    public bool QUALEDORExamResultsResult1Enabled => GetConfigurationBool("QUALEDORExamResultsResult1Enabled");

    public bool QUALEDORExamResultsResult2Enabled => GetConfigurationBool("QUALEDORExamResultsResult2Enabled");

    public bool QUALEDORExamResultsMarkGradeEnabled => GetConfigurationBool("QUALEDORExamResultsMarkGradeEnabled");

    public bool QUALEDORExamResultsBoardEnabled => GetConfigurationBool("QUALEDORExamResultsBoardEnabled");

    public bool QUALEDORExamTimetablesShowExamRooms => GetConfigurationBool("QUALEDORExamTimetablesShowExamRooms");

    public bool QUALEDORExamTimetablesShowSeatLocationInExamRooms => GetConfigurationBool("QUALEDORExamTimetablesShowSeatLocationInExamRooms");

    /// <summary>
    /// Form field flags take isAdmission. Passing true reads the key with the "_Admission" suffix,
    /// so each field can be set separately for admission forms and for the regular data collection
    /// form.
    /// </summary>
    public bool QUALEDORStudentPersonalPreferredFirstNameVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalPreferredFirstNameVisible", isAdmission);

    public bool QUALEDORStudentPersonalPreferredFirstNameRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalPreferredFirstNameRequired", isAdmission);

    public bool QUALEDORStudentPersonalPreferredFirstNameEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalPreferredFirstNameEditable", isAdmission);

    public bool QUALEDORStudentPersonalPreferredLastNameVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalPreferredLastNameVisible", isAdmission);

    public bool QUALEDORStudentPersonalPreferredLastNameRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalPreferredLastNameRequired", isAdmission);

    public bool QUALEDORStudentPersonalPreferredLastNameEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalPreferredLastNameEditable", isAdmission);

    public bool QUALEDORStudentPersonalFormerLastNameVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalFormerLastNameVisible", isAdmission);

    public bool QUALEDORStudentPersonalFormerLastNameRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalFormerLastNameRequired", isAdmission);

    public bool QUALEDORStudentPersonalFormerLastNameEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalFormerLastNameEditable", isAdmission);

    public bool QUALEDORStudentPersonalBirthdateVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalBirthdateVisible", isAdmission);

    public bool QUALEDORStudentPersonalBirthdateRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalBirthdateRequired", isAdmission);

    public bool QUALEDORStudentPersonalBirthdateEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalBirthdateEditable", isAdmission);

    public bool QUALEDORStudentPersonalTelephoneVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalTelephoneVisible", isAdmission);

    public bool QUALEDORStudentPersonalTelephoneRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalTelephoneRequired", isAdmission);

    public bool QUALEDORStudentPersonalTelephoneEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalTelephoneEditable", isAdmission);

    public bool QUALEDORStudentPersonalEmailVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalEmailVisible", isAdmission);

    public bool QUALEDORStudentPersonalEmailRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalEmailRequired", isAdmission);

    public bool QUALEDORStudentPersonalEmailEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalEmailEditable", isAdmission);

    public bool QUALEDORStudentDetailsHomeVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentDetailsHomeVisible", isAdmission);

    public bool QUALEDORStudentDetailsHomeRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentDetailsHomeRequired", isAdmission);

    public bool QUALEDORStudentDetailsHomeEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentDetailsHomeEditable", isAdmission);

    public bool QUALEDORStudentPersonalGenderVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalGenderVisible", isAdmission);

    public bool QUALEDORStudentPersonalGenderRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalGenderRequired", isAdmission);

    public bool QUALEDORStudentPersonalGenderEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalGenderEditable", isAdmission);

    public bool QUALEDORStudentPersonalCountryOfBirthVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalCountryOfBirthVisible", isAdmission);

    public bool QUALEDORStudentPersonalCountryOfBirthRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalCountryOfBirthRequired", isAdmission);

    public bool QUALEDORStudentPersonalCountryOfBirthEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalCountryOfBirthEditable", isAdmission);

    public bool QUALEDORStudentPersonalReligiousAffiliationVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalReligiousAffiliationVisible", isAdmission);

    public bool QUALEDORStudentPersonalReligiousAffiliationRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalReligiousAffiliationRequired", isAdmission);

    public bool QUALEDORStudentPersonalReligiousAffiliationEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalReligiousAffiliationEditable", isAdmission);

    public bool QUALEDORStudentPersonalEthinicityVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalEthinicityVisible", isAdmission);

    public bool QUALEDORStudentPersonalEthinicityRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalEthinicityRequired", isAdmission);

    public bool QUALEDORStudentPersonalEthinicityEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalEthinicityEditable", isAdmission);

    public bool QUALEDORStudentPersonalRefugeeVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalRefugeeVisible", isAdmission);

    public bool QUALEDORStudentPersonalRefugeeRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalRefugeeRequired", isAdmission);

    public bool QUALEDORStudentPersonalRefugeeEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalRefugeeEditable", isAdmission);

    public bool QUALEDORStudentPersonalTravellerVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalTravellerVisible", isAdmission);

    public bool QUALEDORStudentPersonalTravellerRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalTravellerRequired", isAdmission);

    public bool QUALEDORStudentPersonalTravellerEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalTravellerEditable", isAdmission);

    public bool QUALEDORStudentPersonalNationalityVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalNationalityVisible", isAdmission);

    public bool QUALEDORStudentPersonalNationalityRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalNationalityRequired", isAdmission);

    public bool QUALEDORStudentPersonalNationalityEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalNationalityEditable", isAdmission);

    public bool QUALEDORStudentPersonalServiceChildVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalServiceChildVisible", isAdmission);

    public bool QUALEDORStudentPersonalServiceChildRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalServiceChildRequired", isAdmission);

    public bool QUALEDORStudentPersonalServiceChildEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalServiceChildEditable", isAdmission);

    public bool QUALEDORStudentPersonalLanguageVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalLanguageVisible", isAdmission);

    public bool QUALEDORStudentPersonalLanguageRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalLanguageRequired", isAdmission);

    public bool QUALEDORStudentPersonalLanguageEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalLanguageEditable", isAdmission);

    public bool QUALEDORStudentPersonalPreviousSchoolVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalPreviousSchoolVisible", isAdmission);

    public bool QUALEDORStudentPersonalPreviousSchoolRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalPreviousSchoolRequired", isAdmission);

    public bool QUALEDORStudentPersonalPreviousSchoolEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalPreviousSchoolEditable", isAdmission);

    public bool QUALEDORStudentPersonalDateOfArrivalVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalDateOfArrivalVisible", isAdmission);

    public bool QUALEDORStudentPersonalDateOfArrivalRequired(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalDateOfArrivalRequired", isAdmission);

    public bool QUALEDORStudentPersonalDateOfArrivalEditable(bool isAdmission) => GetConfigurationBool("QUALEDORStudentPersonalDateOfArrivalEditable", isAdmission);

    public bool QUALEDORMedicalDetailsNHSNumberVisible(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsNHSNumberVisible", isAdmission);

    public bool QUALEDORMedicalDetailsNHSNumberEditable(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsNHSNumberEditable", isAdmission);

    public bool QUALEDORMedicalDetailsNHSNumberRequired(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsNHSNumberRequired", isAdmission);

    public bool QUALEDORMedicalDetailsBloodGroupVisible(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsBloodGroupVisible", isAdmission);

    public bool QUALEDORMedicalDetailsBloodGroupEditable(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsBloodGroupEditable", isAdmission);

    public bool QUALEDORMedicalDetailsBloodGroupRequired(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsBloodGroupRequired", isAdmission);

    public bool QUALEDORMedicalDetailsEmerConsentVisible(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsEmerConsentVisible", isAdmission);

    public bool QUALEDORMedicalDetailsEmerConsentEditable(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsEmerConsentEditable", isAdmission);

    public bool QUALEDORMedicalDetailsEmerConsentRequired(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsEmerConsentRequired", isAdmission);

    public bool QUALEDORMedicalDetailsParamedSupportVisible(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsParamedSupportVisible", isAdmission);

    public bool QUALEDORMedicalDetailsParamedSupportEditable(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsParamedSupportEditable", isAdmission);

    public bool QUALEDORMedicalDetailsParamedSupportRequired(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsParamedSupportRequired", isAdmission);

    public bool QUALEDORMedicalDetailsLinkedSurgForcesVisible(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsLinkedSurgForcesVisible", isAdmission);

    public bool QUALEDORMedicalDetailsLinkedSurgForcesEditable(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsLinkedSurgForcesEditable", isAdmission);

    public bool QUALEDORMedicalDetailsLinkedSurgForcesRequired(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsLinkedSurgForcesRequired", isAdmission);

    public bool QUALEDORMedicalDetailsMedicalConditionsVisible(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsMedicalConditionsVisible", isAdmission);

    public bool QUALEDORMedicalDetailsMedicalConditionsEditable(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsMedicalConditionsEditable", isAdmission);

    public bool QUALEDORMedicalDetailsMedicalConditionsRequired(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsMedicalConditionsRequired", isAdmission);

    public bool QUALEDORMedicalDetailsDisabilitiesVisible(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsDisabilitiesVisible", isAdmission);

    public bool QUALEDORMedicalDetailsDisabilitiesEditable(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsDisabilitiesEditable", isAdmission);

    public bool QUALEDORMedicalDetailsDisabilitiesRequired(bool isAdmission) => GetConfigurationBool("QUALEDORMedicalDetailsDisabilitiesRequired", isAdmission);

    /// <summary>
    /// SEN entries expose only visibility flags, with no Required or Editable counterparts.
    /// </summary>
    public bool QUALEDORStudentSENProvisionEndDateVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentSENProvisionEndDateVisible", isAdmission);

    public bool QUALEDORStudentSENNeedsVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentSENNeedsVisible", isAdmission);

    public bool QUALEDORStudentSENPriorityVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentSENPriorityVisible", isAdmission);

    public bool QUALEDORStudentSENNeedTypeVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentSENNeedTypeVisible", isAdmission);

    public bool QUALEDORStudentSENStartDateVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentSENStartDateVisible", isAdmission);

    public bool QUALEDORStudentSENNeedsEndDateVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentSENNeedsEndDateVisible", isAdmission);

    public bool QUALEDORStudentSENProvisionsVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentSENProvisionsVisible", isAdmission);

    public bool QUALEDORStudentSENProvisionStageVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentSENProvisionStageVisible", isAdmission);

    public bool QUALEDORStudentSENReviewDateVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentSENReviewDateVisible", isAdmission);

    public bool QUALEDORStudentSENNotesVisible(bool isAdmission) => GetConfigurationBool("QUALEDORStudentSENNotesVisible", isAdmission);

    public bool QUALEDORContactDetailsTitleVisible(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsTitleVisible", isAdmission);

    public bool QUALEDORContactDetailsTitleRequired(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsTitleRequired", isAdmission);

    public bool QUALEDORContactDetailsTitleEditable(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsTitleEditable", isAdmission);

    public bool QUALEDORContactDetailsHonoursVisible(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsHonoursVisible", isAdmission);

    public bool QUALEDORContactDetailsHonoursRequired(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsHonoursRequired", isAdmission);

    public bool QUALEDORContactDetailsHonoursEditable(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsHonoursEditable", isAdmission);

    public bool QUALEDORContactDetailsSalutationVisible(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsSalutationVisible", isAdmission);

    public bool QUALEDORContactDetailsSalutationRequired(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsSalutationRequired", isAdmission);

    public bool QUALEDORContactDetailsSalutationEditable(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsSalutationEditable", isAdmission);

    public bool QUALEDORContactDetailsRelationshipVisible(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsRelationshipVisible", isAdmission);

    public bool QUALEDORContactDetailsRelationshipRequired(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsRelationshipRequired", isAdmission);

    public bool QUALEDORContactDetailsRelationshipEditable(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsRelationshipEditable", isAdmission);

    public bool QUALEDORContactDetailsPriorityVisible(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsPriorityVisible", isAdmission);

    public bool QUALEDORContactDetailsPriorityRequired(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsPriorityRequired", isAdmission);

    public bool QUALEDORContactDetailsPriorityEditable(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsPriorityEditable", isAdmission);

    public bool QUALEDORContactDetailsPreferredConsentVisible(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsPreferredConsentVisible", isAdmission);

    public bool QUALEDORContactDetailsPreferredConsentRequired(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsPreferredConsentRequired", isAdmission);

    public bool QUALEDORContactDetailsPreferredConsentEditable(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsPreferredConsentEditable", isAdmission);

    public bool QUALEDORContactDetailsMemberArmedForcesVisible(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsMemberArmedForcesVisible", isAdmission);

    public bool QUALEDORContactDetailsMemberArmedForcesRequired(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsMemberArmedForcesRequired", isAdmission);

    public bool QUALEDORContactDetailsMemberArmedForcesEditable(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsMemberArmedForcesEditable", isAdmission);

    public bool QUALEDORContactDetailsTelephoneVisible(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsTelephoneVisible", isAdmission);

    public bool QUALEDORContactDetailsTelephoneRequired(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsTelephoneRequired", isAdmission);

    public bool QUALEDORContactDetailsTelephoneEditable(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsTelephoneEditable", isAdmission);

    public bool QUALEDORContactDetailsEmailVisible(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsEmailVisible", isAdmission);

    public bool QUALEDORContactDetailsEmailRequired(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsEmailRequired", isAdmission);

    public bool QUALEDORContactDetailsEmailEditable(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsEmailEditable", isAdmission);

    public bool QUALEDORContactDetailsHomeVisible(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsHomeVisible", isAdmission);

    public bool QUALEDORContactDetailsHomeRequired(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsHomeRequired", isAdmission);

    public bool QUALEDORContactDetailsHomeEditable(bool isAdmission) => GetConfigurationBool("QUALEDORContactDetailsHomeEditable", isAdmission);

    /// <summary>
    /// Always passes true, so it reads the key ending in "_Admission"; the key is spelled
    /// "CanAddadditional" while the method name says "CanAdditional".
    /// </summary>
    public bool QUALEDORContactDetailsContactsCanAdditionalContactDetail() => GetConfigurationBool("QUALEDORContactDetailsContactsCanAddadditionalContactDetail", true);

    /// <summary>
    /// Writes the "_Admission" suffix into the literal key instead of going through the isAdmission
    /// parameter, and because the int helper has no fallback, a missing key throws rather than
    /// returning a default.
    /// </summary>
    public int QUALEDORContactDetailsMinimumNumberOfAdditionalContacts() => GetConfigurationInt("QUALEDORContactDetailsMinimumNumberOfAdditionalContacts_Admission");

    /// <summary>
    /// Also decides, during InitAsync, whether the Teachers module is added.
    /// </summary>
    public bool QUALEDORClassListPanelPopupAllowMessageTeacherDirectly => GetConfigurationBool("QUALEDORClassListPanelPopupAllowMessageTeacherDirectly");

    public bool QUALEDORClassListPanelPopupAllowParentViewStaffPhotos => GetConfigurationBool("QUALEDORClassListPanelPopupAllowParentViewStaffPhotos");

    public bool QUALEDORNotificationSettingsNotifyParentMessageEmailAddress => GetConfigurationBool("QUALEDORNotificationSettingsNotifyParentMessageEmailAddress");

    /// <summary>
    /// InitAsync does not read this flag; the Detention module depends only on an enabled Detention
    /// page.
    /// </summary>
    public bool QUALEDOREnableDetentions => GetConfigurationBool("QUALEDOREnableDetentions");

    #endregion 

    #region INotifyPropertyChanged

    /// <summary>
    /// Declared because the class implements INotifyPropertyChanged; no method in this class raises
    /// it directly.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

}
