/*
 * Holds the app's route names as string fields on one class, so callers share a single spelling
 * for each destination instead of repeating literals. Every field is static and readonly, is set
 * once when the type is initialised, and is never reassigned here. Each value matches its field
 * name, with one exception noted below. All values are distinct, but nothing in the class enforces
 * that, so a newly added duplicate would compile without complaint.
 */
namespace ParentApp.Core.Constants;
/// <summary>
/// The class is not static, so it can be instantiated, though it has no instance members and
/// callers reach its fields through the type name. Because the fields are static readonly rather
/// than const, their values cannot be used as switch case labels or attribute arguments. Other
/// assemblies also read them at run time instead of copying them in at compile time.
/// </summary>
public class BRANELORNavigationRoute
{
   /// <summary>
   /// Each entry is an ordinary string, and comparisons against it are case-sensitive unless the
   /// caller chooses otherwise.
   /// </summary>
   public static readonly string Splash = "Splash";
   public static readonly string Login = "Login";
   public static readonly string SelectProfile = "SelectProfile";
   /// <summary>
   /// The value is "EnterPinPage", not "EnterPin". Code that compares or builds route strings by
   /// value must use that exact text, and renaming the field leaves the value unchanged.
   /// </summary>
   public static readonly string EnterPin =  "EnterPinPage";
   public static readonly string MyChild = "MyChild";
   public static readonly string Attendance = "Attendance";
   public static readonly string Timetable = "Timetable";
   public static readonly string Behaviour = "Behaviour";
   /// <summary>
   /// Many names here and below pair a base name with a Details suffix, such as Behaviour and
   /// BehaviourDetails. Each member of a pair is a separate string, so adding or renaming one does
   /// not affect the other.
   /// </summary>
   public static readonly string BehaviourDetails = "BehaviourDetails";
   public static readonly string Exams = "Exams";
   public static readonly string Detentions = "Detentions";
   public static readonly string DetentionDetails = "DetentionDetails";
   public static readonly string ExamResult = "ExamResult";
   public static readonly string Homeworks = "Homeworks";
   public static readonly string OfficeHomeworks = "OfficeHomeworks";
   public static readonly string OfficeHomeworkDetails = "OfficeHomeworkDetails";
   public static readonly string BehaviourHomeworks = "BehaviourHomeworks";
   public static readonly string HomeworkDetails = "HomeworkDetails";
   public static readonly string OnReports = "OnReports";
   public static readonly string OnReportDetails = "OnReportDetails";
   public static readonly string ParentalConsents = "ParentalConsents";
   public static readonly string Reports = "Reports";
   public static readonly string SchoolCalendar = "SchoolCalendar";
   public static readonly string Options = "Options";
   public static readonly string OptionDetails = "OptionDetails";
   public static readonly string ClubsTrips = "ClubsTrips";
   public static readonly string ClubTripDetails = "ClubTripDetails";
   public static readonly string DataCollection = "DataCollection";
   public static readonly string Dinner = "Dinner";
   public static readonly string DinnerMenu = "DinnerMenu";
   /// <summary>
   /// AddDinnerMoney and the later AddBalance are different strings, so a check against one never
   /// matches the other.
   /// </summary>
   public static readonly string AddDinnerMoney = "AddDinnerMoney";
   public static readonly string ImportantDocuments = "ImportantDocuments";
   public static readonly string OutstandingPayments = "OutstandingPayments";
   public static readonly string OutstandingOrder = "OutstandingOrder";
   public static readonly string InstalmentDetails = "InstalmentDetails";
   public static readonly string ParentsEvenings = "ParentsEvenings";
   public static readonly string ParentsEveningBookings = "ParentsEveningBookings";
   public static readonly string WraparoundCare = "WraparoundCare";
   public static readonly string WraparoundCareDetails = "WraparoundCareDetails";
   public static readonly string AddBalance = "AddBalance";
   public static readonly string Store = "Store";
   public static readonly string ProductDetails = "ProductDetails";
   public static readonly string ShoppingBasket = "ShoppingBasket";
   public static readonly string Checkout = "Checkout";
   public static readonly string CardAddress = "CardAddress";
   public static readonly string CardSecurity = "CardSecurity";
   public static readonly string OrderConfirmation = "OrderConfirmation";
   public static readonly string AnnouncementDetails = "AnnouncementDetails";
   public static readonly string Messaging = "Messaging";
   public static readonly string Recipient = "Recipient";
   public static readonly string SettingsHome = "SettingsHome";
   public static readonly string Accounts = "Accounts";
   public static readonly string ChangePassword = "ChangePassword";
   public static readonly string ChangePin = "ChangePin";
   public static readonly string ContactSchool = "ContactSchool";
   public static readonly string OrderDetails = "OrderDetails";
   public static readonly string Orders = "Orders";
   public static readonly string TermsConditions = "TermsConditions";
   public static readonly string CommunicationLanguage = "CommunicationLanguage";
   public static readonly string BalanceTransferOrders = "BalanceTransferOrders";
   public static readonly string MyCards = "MyCards";
   public static readonly string PaymentMethods = "PaymentMethods";
   public static readonly string PayPointAccount = "PayPointAccount";
   public static readonly string PayPointOrders = "PayPointOrders";
   public static readonly string BiometricAuth = "BiometricAuth";
   public static readonly string Notifications = "Notifications";
   public static readonly string PrivacySecurity = "PrivacySecurity";
   public static readonly string ContactDataForm = "ContactDataForm";
   public static readonly string AddAddress = "AddAddress";
   public static readonly string OtherDetails = "OtherDetails";
   public static readonly string ContactInformation = "ContactInformation";
   public static readonly string AdditionalContacts = "AdditionalContacts";
   public static readonly string Addresses = "Addresses";
   public static readonly string Phones = "Phones";
   public static readonly string Mails = "Mails";
   public static readonly string StudentDataForm = "StudentDataForm";
   public static readonly string StudentMedicalDetails = "StudentMedicalDetails";
   /// <summary>
   /// SEN is the only value written entirely in capitals, so a case-sensitive match will not accept
   /// "Sen" or "sen".
   /// </summary>
   public static readonly string SEN = "SEN";
   public static readonly string PreviousSchools = "PreviousSchools";
   public static readonly string Languages = "Languages";
   /// <summary>
   /// These Add entries, like AddAddress above, are not linked to Mails, Phones, PreviousSchools or
   /// Languages. Any pairing between them has to be kept in step by hand.
   /// </summary>
   public static readonly string AddEmail = "AddEmail";
   public static readonly string AddPhoneNumber = "AddPhoneNumber";
   public static readonly string AddPreviousSchool = "AddPreviousSchool";
   public static readonly string AddLanguage = "AddLanguage";
}
