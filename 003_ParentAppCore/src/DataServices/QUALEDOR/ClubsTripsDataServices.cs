/*
 * Calls the clubs-and-trips web endpoints for one student and contact. Each method first asks the
 * context provider for a context holding the service token, student id and contact id, then builds
 * a URL path or request body from that context and sends it through the service executor.
 * Available clubs are wrapped with a payment option chosen from their charge type, club details
 * get letter names on their charges, and schedule and day-preference saves are sent as XML strings
 * inside the request DTOs. The only shared state is the two injected dependencies.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Models.WebServices.Shared;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.ClubTrip;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
using System.Linq;
using System.Xml.Linq;

namespace ParentApp.Core.DataServices.QUALEDOR
{
    /// <summary>
    /// Wraps the clubs and trips endpoints for one QUALEDOR account and student, resolving the service
    /// token, student and contact through the context provider on each call.
    /// </summary>
    public class ClubsTripsDataServices : IClubsTripsDataServices
    {
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        public ClubsTripsDataServices(

            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }

        #region Available and Enrolled Clubs and Trips

        /// <summary>
        /// The studentId argument, -1 by default, goes only to the context provider; the URL uses
        /// context.StudentId, and the group type is sent as its integer value.
        /// </summary>
        public async Task<ICollection<QUALEDORAvailableClub>> GetAvailableClubsTripsAsync(BRANELORGroupType groupType, int studentId = -1, Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, null, studentId);
            var availableClubTripDTO = (await _serviceExecutor.GetAsync<TableContainer<AvailableClubTripDTO>>(
                $"api/v1/qualedor/clubsandtrips/Available/{context.StudentId}/{(int)groupType}",
                context.ServiceToken)).Table;

            var availableClublist = new List<QUALEDORAvailableClub>();

            foreach (var res in availableClubTripDTO)
            {

                // The option is picked by exact, case-sensitive match on ChargeType. For example,
                // "Variable" with VariablePriceMin 5 and Cost 20 gives VariablePriceOption(5, 20).
                // "Instalment" splits on IsPartPay. Any other charge type leaves the option null.
                PaymentOption paymentOption = null;
                if (res.ChargeType == "Paid")
                    paymentOption = new FixedPriceOption(res.Cost);
                else if (res.ChargeType == "Variable")
                    paymentOption = new VariablePriceOption(res.VariablePriceMin, res.Cost);
                else if (res.ChargeType == "Instalment")
                {
                    if (res.IsPartPay)
                        paymentOption = new PartPayInstallmentsPriceOption(res.VariablePriceMin, res.Cost);
                    else
                        paymentOption = new FixedInstallmentsPriceOption(-1, res.Cost);
                }
                // Each wrapper keeps the raw DTO and the requested group type, so callers can tell
                // which list an item came from.
                var availableClub = new QUALEDORAvailableClub()
                {
                    AvailableClubTripDTO = res,
                    PaymentOption = paymentOption,
                    GroupType = groupType
                };
                availableClublist.Add(availableClub);
            }

            return availableClublist;
        }

        public async Task<ICollection<EnrolledClubTripDTO>> GetEnrolledClubsTripsAsync(BRANELORGroupType groupType, int studentId = -1, Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, null, studentId);
            var enrolledClubTripDTO = (await _serviceExecutor.GetAsync<TableContainer<EnrolledClubTripDTO>>(
                $"api/v1/qualedor/clubsandtrips/Enrolled/{context.StudentId}/{(int)groupType}",
                context.ServiceToken)).Table;

            return enrolledClubTripDTO;
        }

        public async Task<ICollection<AvailableClubTripDTO>> FindClubWaitingListAsync(BRANELORGroupType groupType, int studentId = -1, Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, null, studentId);
            var clubWaitingListDTO = (await _serviceExecutor.GetAsync<TableContainer<AvailableClubTripDTO>>(
                $"api/v1/qualedor/clubsandtrips/WaitingList/{context.StudentId}/{(int)groupType}",
                context.ServiceToken)).Table;

            return clubWaitingListDTO;
        }

        #endregion Available and Enrolled Clubs and Trips

        #region WaitingList

        /// <summary>
        /// The server's reply is deserialized straight to bool. The contact id from the context
        /// goes in the path as well as the student id.
        /// </summary>
        public async Task<bool> AddToClubWaitingListAsync(int clubId, int studentId = -1, Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, null, studentId);
            var Response = await _serviceExecutor.GetAsync<bool>(
                $"api/v1/qualedor/clubsandtrips/AddToClubWaitingList/{clubId}/{context.StudentId}/{context.ContactId}",
                context.ServiceToken);
            return Response;
        }

        /// <summary>
        /// Unlike the add call, this path carries no contact id, and no result is returned.
        /// </summary>
        public async Task RemoveFromClubWaitingListAsync(int clubId, int studentId = -1, Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, null, studentId);
            await _serviceExecutor.GetAsync(
                $"api/v1/qualedor/clubsandtrips/RemoveFromClubWaitingList/{clubId}/{context.StudentId}",
                context.ServiceToken);
        }

        #endregion WaitingList

        #region ClubTripDetails

        public async Task<ClubTripDTO> GetClubDetailsAsync(int clubId, bool downloadAttachmentData = false, int studentId = -1, Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, null, studentId);
            var response = await _serviceExecutor.GetAsync<ClubTripDTO>(
                $"api/v1/qualedor/clubsandtrips/GetClubDetail/{clubId}/{context.ContactId}/{context.StudentId}?shouldDownloadAttachmentData={downloadAttachmentData}",
                context.ServiceToken);

            // Builds the strings "A" to "Z" from character codes 65 to 90.
            var clubChargesName = Enumerable.Range(65, 26).Select(i => ((char)i).ToString()).ToArray();

            int index = 0;
            // Charges are named in the order the server returns them: first "A", second "B", and
            // so on. There are only 26 names, so a 27th charge would index past the array and
            // throw IndexOutOfRangeException.
            foreach (var res in response.ClubCharges)
            {
                res.SortName = clubChargesName[index];
                index++;
            }
            return response;

        }

        #endregion ClubTripDetails

        #region Booking

        public async Task<bool> CheckAndPlaceClubBasketReservationAsync(int clubId, int studentId = -1, Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, null, studentId);
            var response = await _serviceExecutor.GetAsync(
                    $"api/v1/qualedor/clubsandtrips/CheckAndPlaceClubBasketReservation/{clubId}/{context.StudentId}/{context.ContactId}",
                    context.ServiceToken);

            // Only an exact "true" reply gives true. "True", a quoted "\"true\"", null and empty
            // all give false.
            if (!string.IsNullOrEmpty(response) && response == "true")
                return true;
            else
                return false;
        }

        /// <summary>
        /// No student is passed. The reservations are looked up by the context's contact id alone.
        /// </summary>
        public async Task<BasketReservationCollection> GetClubBasketReservationAsync(Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);
            return await _serviceExecutor.GetAsync<BasketReservationCollection>(
                    $"api/v1/qualedor/clubsandtrips/GetClubBasketReservation/{context.ContactId}",
                    context.ServiceToken);
        }

        /// <summary>
        /// The reservation is removed by its id alone. The context supplies only the service token.
        /// </summary>
        public async Task RemoveClubBasketReservationAsync(int reservationId, Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);
            await _serviceExecutor.GetAsync(
                    $"api/v1/qualedor/clubsandtrips/RemoveClubBasketReservation/{reservationId}",
                    context.ServiceToken);
        }

        public async Task<bool> CheckAndEnrolStudentAsync(int clubId, int studentId = -1, Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, null, studentId);
            var response = await _serviceExecutor.GetAsync(
                    $"api/v1/qualedor/clubsandtrips/CheckAndEnrolStudents/{clubId}/{context.StudentId}/{context.ContactId}",
                    context.ServiceToken);

            // Same rule as the basket check: only an exact "true" reply counts as enrolled.
            if (!string.IsNullOrEmpty(response) && response == "true")
                return true;
            else
                return false;
        }

        /// <summary>
        /// No student id is taken. The student for each schedule row comes from the session itself,
        /// and the context supplies only the token.
        /// </summary>
        public async Task<bool> SaveStudentClubSchedulesAsync(
            string clubId,
            ICollection<ClubSession> bookedSessions,
            ICollection<ClubSession> cancelledSessions,
            Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);

            var request = new SaveStudentClubSchedulesRequestDTO();
            request.ClubID = clubId;


            // A null list leaves Preferences unset. An empty list still sends an empty
            // StudentClubSchedules element.
            if (bookedSessions != null)
            {
                var xmlElm = new XElement("StudentClubSchedules");

                foreach (var session in bookedSessions)
                {
                    // A ClubChargeId of -1 is written as an empty attribute. Schedule 12, student
                    // 7 and charge -1 give <StudentClubSchedule ClubScheduleID="12" StudentID="7"
                    // ClubChargeID="" />.
                    xmlElm.Add(new XElement("StudentClubSchedule",
                        new XAttribute("ClubScheduleID", session.ClubScheduleId.ToString()),
                        new XAttribute("StudentID", session.StudentId.ToString()),
                        new XAttribute("ClubChargeID", session.ClubChargeId ==-1? "" : session.ClubChargeId.ToString())));
                }

                request.Preferences = xmlElm.ToString();
            }

            if (cancelledSessions != null)
            {
                var xmlElm = new XElement("RemovedStudentClubSchedules");

                foreach (var session in cancelledSessions)
                {
                    // Removed rows carry only schedule and student ids, with no charge attribute.
                    xmlElm.Add(new XElement("RemovedStudentClubSchedule",
                        new XAttribute("ClubScheduleID", session.ClubScheduleId),
                        new XAttribute("StudentID", session.StudentId)));
                }
                request.RemovedPreferences = xmlElm.ToString();
            }

            var response = await _serviceExecutor.PostAsync<SaveStudentClubSchedulesRequestDTO, string>("api/v1/qualedor/clubsandtrips/SaveStudentClubSchedules", request, context.ServiceToken);
            // bool.Parse ignores case and surrounding whitespace, but any other text, such as a
            // JSON-quoted "\"true\"", throws FormatException. A null reply throws
            // ArgumentNullException.
            return bool.Parse(response);
        }

        public async Task SaveStudentPreferencesAsync(int clubId, ICollection<StudentPreferencesDaySelectionDTO> daySelections, int studentId = -1, Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, null, studentId);
            var xmlElm = new XElement("StudentClubPreferences");
            // daySelections is not null-checked, so a null collection throws here. Each selection
            // becomes one StudentClubPreference element with Dayname and Value attributes.
            foreach (var preference in daySelections)
            {

                xmlElm.Add(new XElement("StudentClubPreference",
                    new XAttribute("Dayname", preference.Day),
                    new XAttribute("Value", preference.IsSelected)));
            }

            // StudentID and ModifiedBy come from the resolved context, not from the arguments.
            var prefdto = new StudentPreferencesRequestDTO()
            {
                ClubID = clubId,
                StudentID = context.StudentId,
                ModifiedBy = context.ContactId,
                Preferences = xmlElm.ToString()
            };

            await _serviceExecutor.PostAsync<StudentPreferencesRequestDTO>("api/v1/qualedor/clubsandtrips/SaveStudentPreferences", prefdto, context.ServiceToken);
        }

        public async Task WraparoundClubReservationAsync(int studentId, IEnumerable<ClubSession> sessions, Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, null, studentId);

            // Lazily evaluated and enumerated once by string.Join. Ids 3, 8 and 15 give "3,8,15",
            // and no sessions give "".
            var sessionIds = sessions.Select(i => i.ClubScheduleId);

            var request = new
            {
                UserID = context.StudentId,
                ContactID = context.ContactId,
                ClubScheduleIDs = string.Join(",", sessionIds)
            };

            await _serviceExecutor.PostAsync("api/v1/qualedor/clubsandtrips/WraparoundClubReservation", request, context.ServiceToken);
        }

        #endregion Booking
    }
}
