/*
 * Describes the per-school settings the app reads to decide which modules, pages, fields, labels,
 * colours and payment rules apply. InitAsync loads them for an account and a user, and
 * RefreshAsync reloads the current ones; the other members expose the loaded values. Most members
 * are get-only; only AnnouncementsPage, ProductsPage and IsDinnerMenuEnabled also have setters.
 * Data-collection field rules are methods taking isAdmission, so one configuration can give
 * different answers for the same field depending on that argument.
 */
using System.Collections.ObjectModel;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.Configuration;

namespace ParentApp.Core.Contracts.Environment
{
    public interface ISchoolConfiguration
    {
        /// <summary>
        /// It should only be invoked during the database startup and switching accounts routines. Use RefreshAsync() otherwise.
        /// </summary>
        Task InitAsync(QUALEDORAccount account, User user);
        /// <summary>
        /// Refreshes current school configuration.
        /// </summary>
        Task RefreshAsync();
        /// <summary>
        /// Has a setter, unlike most members, so callers can assign the page used for
        /// announcements.
        /// </summary>
        QUALEDORPageDTO AnnouncementsPage { get; set; }
        /// <summary>
        /// Also settable, for the page used for products.
        /// </summary>
        QUALEDORPageDTO ProductsPage { get; set; }
        /// <summary>
        /// ObservableCollection raises collection-changed events, so views bound to it see modules
        /// added or removed without reading the property again.
        /// </summary>
        ObservableCollection<AppModule> AppModules { get; }
        /// <summary>
        /// A plain List raises no change events, so holders of this reference are not told when its
        /// contents change.
        /// </summary>
        List<QUALEDORPageDTO> AvailablePages { get; }
        /// <summary>
        /// One of the three settable members; writing it changes the dinner menu flag seen by every
        /// reader of this instance.
        /// </summary>
        bool IsDinnerMenuEnabled { get; set; }
        /// <summary>
        /// Returns a Task, so callers must await it, unlike the synchronous flags around it.
        /// </summary>
        Task<bool> IsAdmissionFormAsync();
        /// <summary>
        /// Reports module settings: year and term details on file names, and whether parent
        /// comments are enabled.
        /// </summary>
        bool QUALEDORReportsModule_DisplayYearTermDetailsOnFileName { get; }
        bool QUALEDORReportsModuleEnableParentComments { get; }
        bool QUALEDORGeneralModule_ShowPreferredName { get; }
        bool QUALEDOREnablePreferredCommunicationLanguageParents { get; }
        bool QUALEDORNotificationSettingsEnableContactSchool { get; }
        /// <summary>
        /// Homework detail flags; each Show flag has a label string below with the same stem, for
        /// example ShowScore with ShowScoreLabel and ShowResources with ShowResourcesLabel.
        /// </summary>
        bool QUALEDORHomeworkModuleShowSubmittedWork { get; }
        bool QUALEDORHomeworkModuleShowScore { get; }
        bool QUALEDORHomeworkModuleShowStudentComment { get; }
        bool QUALEDORHomeworkModuleShowTeacherComment { get; }
        bool QUALEDORHomeworkModuleShowAssignedBy { get; }
        bool QUALEDORHomeworkModuleShowResources { get; }
        /// <summary>
        /// Homework labels are plain strings; the contract does not say whether they can be empty
        /// or null, so callers should not rely on either.
        /// </summary>
        string QUALEDORHomeworkModuleHomeworkTitleLabel { get; }
        string QUALEDORHomeworkModuleHomeworkDescriptionLabel { get; }
        string QUALEDORHomeworkModuleAssignedDateLabel { get; }
        string QUALEDORHomeworkModuleDueDateLabel { get; }
        string QUALEDORHomeworkModuleShowResourcesLabel { get; }
        string QUALEDORHomeworkModuleShowAssignedByLabel { get; }
        string QUALEDORHomeworkModuleShowScoreLabel { get; }
        string QUALEDORHomeworkModuleShowSubmittedWorkLabel { get; }
        string QUALEDORHomeworkModuleShowTeacherCommentLabel { get; }
        string QUALEDORHomeworkModuleShowStudentCommentLabel { get; }
        string QUALEDORParentalConsentModuleNoDataExistMessage { get; }
        /// <summary>
        /// Behaviour point totals can be shown for the year to date and for all time, as two
        /// independent flags.
        /// </summary>
        bool QUALEDORBehaviourShowTotalPointsYTD { get; }
        bool QUALEDORBehaviourShowTotalPointsAllTime { get; }
        /// <summary>
        /// Typed as a single string rather than a collection, so readers receive the selected
        /// action IDs as text in whatever form the school configuration holds.
        /// </summary>
        string QUALEDORBehaviourShowSelectedActionIDs { get; }
        /// <summary>
        /// Behaviour event types come in three kinds, positive, negative and natural, each with a
        /// text and a colour string; six strings in all.
        /// </summary>
        string QUALEDORBehaviourModuleEventTypesPositiveText { get; }
        string QUALEDORBehaviourModuleEventTypesNegativeText { get; }
        string QUALEDORBehaviourModuleEventTypesNaturalText { get; }
        /// <summary>
        /// Colours are strings, not a colour type, so this contract fixes no colour format.
        /// </summary>
        string QUALEDORBehaviourModuleEventTypesPositiveColor { get; }
        string QUALEDORBehaviourModuleEventTypesNaturalColor { get; }
        string QUALEDORBehaviourModuleEventTypesNegativeColor { get; }
        string QUALEDORBehaviourModuleEventTooltipInformation { get; }
        /// <summary>
        /// Detentions have their own title, subtitle and enable flag.
        /// </summary>
        string QUALEDORDetentionsTitle { get; }
        string QUALEDORDetentionsSubTitle { get; }
        bool QUALEDOREnableDetentions { get; }
        /// <summary>
        /// Dinner money feedback and online payment each have an on or off switch.
        /// </summary>
        bool QUALEDORDinnerMoneyModule_EnableDinnerDetailsFeedback { get; }
        bool QUALEDOROnlinePaymentModuleEnabled { get; }
        /// <summary>
        /// Homework mode and external assignment support are separate flags.
        /// </summary>
        bool QUALEDORHomeworkModuleHomeworkModeIsExtended { get; }
        bool MCASoffice365OrGoogleAssignmentsEnabled { get; }
        bool QUALEDORParentsEveningSettingsAllowParentTeacherCommunication { get; }
        bool QUALEDORAllowParentToParentalConsentEnabled { get; }
        string QUALEDORParentalConsentModuleRevokesAreNotAllowedMessage { get; }
        bool QUALEDORPayPointEnabled { get; }
        /// <summary>
        /// Homework status types Completed, Missed and NotCompleted each get a text, a background
        /// colour and a text colour, nine strings in all.
        /// </summary>
        string QUALEDORHomeworkModule_HomeworkStatusType_Completed_Text { get; }
        string QUALEDORHomeworkModule_HomeworkStatusType_Missed_Text { get; }
        string QUALEDORHomeworkModule_HomeworkStatusType_NotCompleted_Text { get; }
        string QUALEDORHomeworkModule_HomeworkStatusType_NotCompleted_BackgroundColour { get; }
        string QUALEDORHomeworkModule_HomeworkStatusType_Missed_BackgroundColour { get; }
        string QUALEDORHomeworkModule_HomeworkStatusType_Completed_BackgroundColour { get; }
        string QUALEDORHomeworkModule_HomeworkStatusType_Completed_TextColour { get; }
        string QUALEDORHomeworkModule_HomeworkStatusType_Missed_TextColour { get; }
        string QUALEDORHomeworkModule_HomeworkStatusType_NotCompleted_TextColour { get; }
        /// <summary>
        /// Reservation durations for clubs and trips are plain ints; the unit is not stated here.
        /// </summary>
        int QUALEDORClubBasketReservationDuration { get; }
        int QUALEDORTripsBasketReservationDuration { get; }
        /// <summary>
        /// Two independent negative-balance settings exist, this one under online payment
        /// configuration and another under dinner money.
        /// </summary>
        bool QUALEDOROnlinePaymentConfiguration_PreventNegativeBalance { get; }
        /// <summary>
        /// Advance dinner-menu limits come in two forms, a day count (int) and a DateTime, each
        /// paired with its own enable flag.
        /// </summary>
        bool QUALEDORDinnerMoneyModule_EnableAdvanceDinnerMenuDaysNumber { get; }
        /// <summary>
        /// Only applies while QUALEDORDinnerMoneyModule_EnableAdvanceDinnerMenuDaysNumber is true.
        /// </summary>
        int QUALEDORDinnerMoneyModule_AdvanceDinnerMenuDaysNumber { get; }
        bool QUALEDORDinnerMoneyModule_EnableAdvanceTimeDinnerMenuDate { get; }
        /// <summary>
        /// Only applies while QUALEDORDinnerMoneyModule_EnableAdvanceTimeDinnerMenuDate is true.
        /// </summary>
        DateTime QUALEDORDinnerMoneyModule_AdvanceTimeDinnerMenuDate { get; }
        bool QUALEDORDinnerMoneyModule_NegativeBalanceIsNotAllowed { get; }
        /// <summary>
        /// Deposit amounts are decimal, which keeps money values free of binary floating-point
        /// rounding.
        /// </summary>
        bool QUALEDORApplyMinimumDinnerDeposit { get; }
        /// <summary>
        /// Only applies while QUALEDORApplyMinimumDinnerDeposit is true.
        /// </summary>
        decimal QUALEDORMinimumDinnerDepositAmount { get; }
        /// <summary>
        /// Offline purchases have an enable flag plus a message string shown alongside them.
        /// </summary>
        bool QUALEDOROnlinePaymentConfiguration_EnableOfflinePurchases { get; }
        string QUALEDOROnlinePaymentConfiguration_EnableOfflinePurchaseMessage { get; }
        /// <summary>
        /// Exam result settings are all bool flags.
        /// </summary>
        bool QUALEDORExamResultsCourseworksEnabled { get; }
        bool QUALEDORExamResultsForecastsEnabled { get; }
        bool QUALEDORExamResultsTitle { get; }
        bool QUALEDORExamResultsSubtitle { get; }
        bool QUALEDORExamResultsResult1Enabled { get; }
        bool QUALEDORExamResultsResult2Enabled { get; }
        bool QUALEDORExamResultsMarkGradeEnabled { get; }
        bool QUALEDORExamResultsBoardEnabled { get; }
        /// <summary>
        /// Exam timetable flags control room display and seat location within rooms separately.
        /// </summary>
        bool QUALEDORExamTimetablesShowExamRooms { get; }
        bool QUALEDORExamTimetablesShowSeatLocationInExamRooms { get; }
        /// <summary>
        /// Chooses whether late marks are counted in the present attendance figure.
        /// </summary>
        bool IncludeLateIntoPresentFigure { get; }
        /// <summary>
        /// Visible periods are kept as string lists, one for the timetable and one for attendance.
        /// </summary>
        List<string> QUALEDORTimetableModuleVisiblePeriods { get; }
        List<string> QUALEDORAttendanceModuleVisiblePeriods { get; }
        /// <summary>
        /// Attendance codes are grouped into six string lists: present, authorised absent,
        /// unauthorised absent, not taken, late and cancelled.
        /// </summary>
        List<string> QUALEDORAttendanceModulePresentAttendance { get; }
        List<string> QUALEDORAttendanceModuleAuthorisedAbsentAttendance { get; }
        List<string> QUALEDORAttendanceModuleUnauthorisedAbsentAttendance { get; }
        List<string> QUALEDORAttendanceModuleNotTakenAttendance { get; }
        List<string> QUALEDORAttendanceModuleLateAttendance { get; }
        List<string> QUALEDORAttendanceModuleCancelledAttendance { get; }
        /// <summary>
        /// Legend visibility for positive, negative and neutral behaviour is exposed as three
        /// separate flags.
        /// </summary>
        bool IsBehaviourPositiveLegendVisible { get; }
        bool IsBehaviourNegativeLegendVisible { get; }
        bool IsBehaviourNeutralLegendVisible { get; }
        /// <summary>
        /// Announcements, clubs, trips and wraparound care clubs each have a no-data message and a
        /// matching colour string.
        /// </summary>
        string QUALEDORAnnouncementModuleNoDataExistMessage { get; }
        string QUALEDORAnnouncementModuleNoDataExistMessageColour { get; }
        /// <summary>
        /// The deposit amount below is a decimal, like the dinner deposit.
        /// </summary>
        bool QUALEDORWraparoundCareClubsModuleApplyMinimumDeposit { get; }
        /// <summary>
        /// Only applies while QUALEDORWraparoundCareClubsModuleApplyMinimumDeposit is true.
        /// </summary>
        decimal QUALEDORWraparoundCareClubsModuleDepositAmount { get; }
        string QUALEDORClubsModuleNoDataMessage { get; }
        string QUALEDORClubsModuleNoDataMessageColour { get; }
        string QUALEDORTripsModuleNoDataMessage { get; }
        string QUALEDORTripsModuleNoDataMessageColour { get; }
        string QUALEDORWraparoundcareClubsModuleNoDataMessage { get; }
        string QUALEDORWraparoundcareClubsModuleNoDataMessageColour { get; }
        /// <summary>
        /// Field rules come in trios of Visible, Required and Editable methods, each taking
        /// isAdmission, so a field can be shown, required or locked differently depending on that
        /// argument.
        /// </summary>
        bool QUALEDORStudentPersonalPreferredFirstNameVisible(bool isAdmission);
        bool QUALEDORStudentPersonalPreferredFirstNameRequired(bool isAdmission);
        bool QUALEDORStudentPersonalPreferredFirstNameEditable(bool isAdmission);
        bool QUALEDORStudentPersonalPreferredLastNameVisible(bool isAdmission);
        bool QUALEDORStudentPersonalPreferredLastNameRequired(bool isAdmission);
        bool QUALEDORStudentPersonalPreferredLastNameEditable(bool isAdmission);
        bool QUALEDORStudentPersonalFormerLastNameVisible(bool isAdmission);
        bool QUALEDORStudentPersonalFormerLastNameRequired(bool isAdmission);
        bool QUALEDORStudentPersonalFormerLastNameEditable(bool isAdmission);
        bool QUALEDORStudentPersonalBirthdateVisible(bool isAdmission);
        bool QUALEDORStudentPersonalBirthdateRequired(bool isAdmission);
        bool QUALEDORStudentPersonalBirthdateEditable(bool isAdmission);
        bool QUALEDORStudentPersonalTelephoneVisible(bool isAdmission);
        bool QUALEDORStudentPersonalTelephoneRequired(bool isAdmission);
        bool QUALEDORStudentPersonalTelephoneEditable(bool isAdmission);
        bool QUALEDORStudentPersonalEmailVisible(bool isAdmission);
        bool QUALEDORStudentPersonalEmailRequired(bool isAdmission);
        bool QUALEDORStudentPersonalEmailEditable(bool isAdmission);
        /// <summary>
        /// Student home details follow the same trio as the personal fields.
        /// </summary>
        bool QUALEDORStudentDetailsHomeVisible(bool isAdmission);
        bool QUALEDORStudentDetailsHomeRequired(bool isAdmission);
        bool QUALEDORStudentDetailsHomeEditable(bool isAdmission);
        bool QUALEDORStudentPersonalGenderVisible(bool isAdmission);
        bool QUALEDORStudentPersonalGenderRequired(bool isAdmission);
        bool QUALEDORStudentPersonalGenderEditable(bool isAdmission);
        bool QUALEDORStudentPersonalCountryOfBirthVisible(bool isAdmission);
        bool QUALEDORStudentPersonalCountryOfBirthRequired(bool isAdmission);
        bool QUALEDORStudentPersonalCountryOfBirthEditable(bool isAdmission);
        bool QUALEDORStudentPersonalReligiousAffiliationVisible(bool isAdmission);
        bool QUALEDORStudentPersonalReligiousAffiliationRequired(bool isAdmission);
        bool QUALEDORStudentPersonalReligiousAffiliationEditable(bool isAdmission);
        /// <summary>
        /// Ethinicity keeps this spelling in all three method names, so lookups by name must use it
        /// as written.
        /// </summary>
        bool QUALEDORStudentPersonalEthinicityVisible(bool isAdmission);
        bool QUALEDORStudentPersonalEthinicityRequired(bool isAdmission);
        bool QUALEDORStudentPersonalEthinicityEditable(bool isAdmission);
        bool QUALEDORStudentPersonalRefugeeVisible(bool isAdmission);
        bool QUALEDORStudentPersonalRefugeeRequired(bool isAdmission);
        bool QUALEDORStudentPersonalRefugeeEditable(bool isAdmission);
        bool QUALEDORStudentPersonalTravellerVisible(bool isAdmission);
        bool QUALEDORStudentPersonalTravellerRequired(bool isAdmission);
        bool QUALEDORStudentPersonalTravellerEditable(bool isAdmission);
        bool QUALEDORStudentPersonalNationalityVisible(bool isAdmission);
        bool QUALEDORStudentPersonalNationalityRequired(bool isAdmission);
        bool QUALEDORStudentPersonalNationalityEditable(bool isAdmission);
        bool QUALEDORStudentPersonalServiceChildVisible(bool isAdmission);
        bool QUALEDORStudentPersonalServiceChildRequired(bool isAdmission);
        bool QUALEDORStudentPersonalServiceChildEditable(bool isAdmission);
        bool QUALEDORStudentPersonalLanguageVisible(bool isAdmission);
        bool QUALEDORStudentPersonalLanguageRequired(bool isAdmission);
        bool QUALEDORStudentPersonalLanguageEditable(bool isAdmission);
        bool QUALEDORStudentPersonalPreviousSchoolVisible(bool isAdmission);
        bool QUALEDORStudentPersonalPreviousSchoolRequired(bool isAdmission);
        bool QUALEDORStudentPersonalPreviousSchoolEditable(bool isAdmission);
        bool QUALEDORStudentPersonalDateOfArrivalVisible(bool isAdmission);
        bool QUALEDORStudentPersonalDateOfArrivalRequired(bool isAdmission);
        bool QUALEDORStudentPersonalDateOfArrivalEditable(bool isAdmission);
        /// <summary>
        /// Medical detail trios are declared in Visible, Editable, Required order; the set of three
        /// is the same as for other fields.
        /// </summary>
        bool QUALEDORMedicalDetailsNHSNumberVisible(bool isAdmission);
        bool QUALEDORMedicalDetailsNHSNumberEditable(bool isAdmission);
        bool QUALEDORMedicalDetailsNHSNumberRequired(bool isAdmission);
        bool QUALEDORMedicalDetailsBloodGroupVisible(bool isAdmission);
        bool QUALEDORMedicalDetailsBloodGroupEditable(bool isAdmission);
        bool QUALEDORMedicalDetailsBloodGroupRequired(bool isAdmission);
        bool QUALEDORMedicalDetailsEmerConsentVisible(bool isAdmission);
        bool QUALEDORMedicalDetailsEmerConsentEditable(bool isAdmission);
        bool QUALEDORMedicalDetailsEmerConsentRequired(bool isAdmission);
        bool QUALEDORMedicalDetailsParamedSupportVisible(bool isAdmission);
        bool QUALEDORMedicalDetailsParamedSupportEditable(bool isAdmission);
        bool QUALEDORMedicalDetailsParamedSupportRequired(bool isAdmission);
        bool QUALEDORMedicalDetailsLinkedSurgForcesVisible(bool isAdmission);
        bool QUALEDORMedicalDetailsLinkedSurgForcesEditable(bool isAdmission);
        bool QUALEDORMedicalDetailsLinkedSurgForcesRequired(bool isAdmission);
        bool QUALEDORMedicalDetailsMedicalConditionsVisible(bool isAdmission);
        bool QUALEDORMedicalDetailsMedicalConditionsEditable(bool isAdmission);
        bool QUALEDORMedicalDetailsMedicalConditionsRequired(bool isAdmission);
        bool QUALEDORMedicalDetailsDisabilitiesVisible(bool isAdmission);
        bool QUALEDORMedicalDetailsDisabilitiesEditable(bool isAdmission);
        bool QUALEDORMedicalDetailsDisabilitiesRequired(bool isAdmission);
        /// <summary>
        /// SEN fields have only a Visible method, so the contract can show or hide them but gives
        /// no Required or Editable rule.
        /// </summary>
        bool QUALEDORStudentSENProvisionsVisible(bool isAdmission);
        bool QUALEDORStudentSENProvisionStageVisible(bool isAdmission);
        bool QUALEDORStudentSENReviewDateVisible(bool isAdmission);
        bool QUALEDORStudentSENProvisionEndDateVisible(bool isAdmission);
        bool QUALEDORStudentSENNeedsVisible(bool isAdmission);
        bool QUALEDORStudentSENPriorityVisible(bool isAdmission);
        bool QUALEDORStudentSENNeedTypeVisible(bool isAdmission);
        bool QUALEDORStudentSENStartDateVisible(bool isAdmission);
        bool QUALEDORStudentSENNeedsEndDateVisible(bool isAdmission);
        bool QUALEDORStudentSENNotesVisible(bool isAdmission);
        /// <summary>
        /// Contact detail fields return to the full Visible, Required, Editable trio.
        /// </summary>
        bool QUALEDORContactDetailsTitleVisible(bool isAdmission);
        bool QUALEDORContactDetailsTitleRequired(bool isAdmission);
        bool QUALEDORContactDetailsTitleEditable(bool isAdmission);
        bool QUALEDORContactDetailsHonoursVisible(bool isAdmission);
        bool QUALEDORContactDetailsHonoursRequired(bool isAdmission);
        bool QUALEDORContactDetailsHonoursEditable(bool isAdmission);
        bool QUALEDORContactDetailsSalutationVisible(bool isAdmission);
        bool QUALEDORContactDetailsSalutationRequired(bool isAdmission);
        bool QUALEDORContactDetailsSalutationEditable(bool isAdmission);
        bool QUALEDORContactDetailsRelationshipVisible(bool isAdmission);
        bool QUALEDORContactDetailsRelationshipRequired(bool isAdmission);
        bool QUALEDORContactDetailsRelationshipEditable(bool isAdmission);
        bool QUALEDORContactDetailsPriorityVisible(bool isAdmission);
        bool QUALEDORContactDetailsPriorityRequired(bool isAdmission);
        bool QUALEDORContactDetailsPriorityEditable(bool isAdmission);
        bool QUALEDORContactDetailsPreferredConsentVisible(bool isAdmission);
        bool QUALEDORContactDetailsPreferredConsentRequired(bool isAdmission);
        bool QUALEDORContactDetailsPreferredConsentEditable(bool isAdmission);
        bool QUALEDORContactDetailsMemberArmedForcesVisible(bool isAdmission);
        bool QUALEDORContactDetailsMemberArmedForcesRequired(bool isAdmission);
        bool QUALEDORContactDetailsMemberArmedForcesEditable(bool isAdmission);
        bool QUALEDORContactDetailsTelephoneVisible(bool isAdmission);
        bool QUALEDORContactDetailsTelephoneRequired(bool isAdmission);
        bool QUALEDORContactDetailsTelephoneEditable(bool isAdmission);
        bool QUALEDORContactDetailsEmailVisible(bool isAdmission);
        bool QUALEDORContactDetailsEmailRequired(bool isAdmission);
        bool QUALEDORContactDetailsEmailEditable(bool isAdmission);
        bool QUALEDORContactDetailsHomeVisible(bool isAdmission);
        bool QUALEDORContactDetailsHomeRequired(bool isAdmission);
        bool QUALEDORContactDetailsHomeEditable(bool isAdmission);
        /// <summary>
        /// These two methods take no isAdmission argument, so their answers do not depend on the
        /// form type.
        /// </summary>
        bool QUALEDORContactDetailsContactsCanAdditionalContactDetail();
        /// <summary>
        /// Minimum count of additional contacts, returned as an int.
        /// </summary>
        int  QUALEDORContactDetailsMinimumNumberOfAdditionalContacts();
        /// <summary>
        /// Class list popup settings and the notification email flag are get-only properties again,
        /// not methods.
        /// </summary>
        bool QUALEDORClassListPanelPopupAllowMessageTeacherDirectly { get; }
        bool QUALEDORClassListPanelPopupAllowParentViewStaffPhotos { get; }
        bool QUALEDORNotificationSettingsNotifyParentMessageEmailAddress { get; }
    }
}
