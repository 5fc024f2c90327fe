/*
 * Carries the details of one club collection as a bindable object: dates, staff, schedule,
 * pricing, capacity and consent settings. Each setter compares the incoming value with its backing
 * field using an equality suited to its type and returns early if nothing changed. Otherwise it
 * stores the value and calls OnPropertyChanged with an explicit nameof. ClubDaysFormatted is the
 * one derived property; it is rebuilt from ClubScheduleDays on each read, so the ClubScheduleDays
 * setter also announces it. No setter validates or normalizes its input, so values are kept
 * exactly as assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips
{
    /// <summary>
    /// Property names reach OnPropertyChanged through nameof rather than CallerMemberName. This
    /// lets one setter announce a property other than itself, as ClubScheduleDays does for
    /// ClubDaysFormatted.
    /// </summary>
    public class QUALEDORClubInformationDTO : INotifyPropertyChanged
    {
        /// <summary>
        /// Each backing field is written only by its own property setter, so every change made
        /// through the properties passes through the equality check and the notification.
        /// </summary>
        private int _collectionID;
        private string _collectionName;
        private string _collectionDescription;
        private string _collectionTypeName;
        private DateTime _startDate;
        private DateTime _endDate;
        private string _groupIDs;
        private int _staffID;
        private string _staffName;
        private int _locationID;
        private string _dayOfWeek;
        /// <summary>
        /// Unlike StartDate and EndDate, this field is nullable, so a collection can have no start
        /// time; its setter therefore compares with Nullable.Equals.
        /// </summary>
        private DateTime? _startTime;
        private int _sessionLength;
        private string _price;
        private decimal _cost;
        private int _membershipLimit;
        private int _reservedSpaces;
        private int _studentCount;
        private string _studentIDs;
        private bool _isOfflinePaymentEnabled;
        private bool _isWaitingListEnabled;
        private int _numberOfInstalments;
        private int _qualedorBuyingOption;
        private int _studentCountInNextSession;
        /// <summary>
        /// Both list fields hold references: the setters below compare and store the list object
        /// itself, not a copy of its items.
        /// </summary>
        private List<string> _clubScheduleDays;
        private List<ClubScheduleDTO> _clubSchedule;
        private int _attachedProductID;
        private bool _consentRequired;
        private string _consentMessage;
        private bool _isPartPay;
        private string _activeStudentIDs;
        private decimal _priceOptionMin;

        public int CollectionID
        {
            get
            {
                return this._collectionID;
            }
            set
            {
                // Assigning the current id again returns here without notifying, so repeated loads
                // of the same data cause no UI refresh.
                if (this._collectionID == value)
                {
                    return;
                }
                this._collectionID = value;
                this.OnPropertyChanged(nameof(CollectionID));
            }
        }

        public string CollectionName
        {
            get
            {
                return this._collectionName;
            }
            set
            {
                // Ordinal comparison works character by character and is case-sensitive: "Chess"
                // to "chess" raises a change, null to null does not, and null to an empty string
                // does.
                if (string.Equals(this._collectionName, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._collectionName = value;
                this.OnPropertyChanged(nameof(CollectionName));
            }
        }

        public string CollectionDescription
        {
            get
            {
                return this._collectionDescription;
            }
            set
            {
                if (string.Equals(this._collectionDescription, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._collectionDescription = value;
                this.OnPropertyChanged(nameof(CollectionDescription));
            }
        }

        public string CollectionTypeName
        {
            get
            {
                return this._collectionTypeName;
            }
            set
            {
                if (string.Equals(this._collectionTypeName, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._collectionTypeName = value;
                this.OnPropertyChanged(nameof(CollectionTypeName));
            }
        }

        public DateTime StartDate
        {
            get
            {
                return this._startDate;
            }
            set
            {
                // DateTime equality compares ticks only. Assigning the same instant with a
                // different Kind therefore counts as unchanged, and the stored Kind stays the old
                // one.
                if (this._startDate == value)
                {
                    return;
                }
                this._startDate = value;
                this.OnPropertyChanged(nameof(StartDate));
            }
        }

        public DateTime EndDate
        {
            get
            {
                return this._endDate;
            }
            set
            {
                // EndDate is not checked against StartDate; an end before the start is stored and
                // notified like any other value.
                if (this._endDate == value)
                {
                    return;
                }
                this._endDate = value;
                this.OnPropertyChanged(nameof(EndDate));
            }
        }

        public string GroupIDs
        {
            get
            {
                return this._groupIDs;
            }
            set
            {
                // GroupIDs is kept as one string and compared whole, so reordering the ids inside
                // it counts as a change.
                if (string.Equals(this._groupIDs, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._groupIDs = value;
                this.OnPropertyChanged(nameof(GroupIDs));
            }
        }

        public int StaffID
        {
            get
            {
                return this._staffID;
            }
            set
            {
                if (this._staffID == value)
                {
                    return;
                }
                this._staffID = value;
                this.OnPropertyChanged(nameof(StaffID));
            }
        }

        public string StaffName
        {
            get
            {
                return this._staffName;
            }
            set
            {
                if (string.Equals(this._staffName, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._staffName = value;
                this.OnPropertyChanged(nameof(StaffName));
            }
        }

        public int LocationID
        {
            get
            {
                return this._locationID;
            }
            set
            {
                if (this._locationID == value)
                {
                    return;
                }
                this._locationID = value;
                this.OnPropertyChanged(nameof(LocationID));
            }
        }

        public string DayOfWeek
        {
            get
            {
                return this._dayOfWeek;
            }
            set
            {
                if (string.Equals(this._dayOfWeek, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._dayOfWeek = value;
                this.OnPropertyChanged(nameof(DayOfWeek));
            }
        }

        public DateTime? StartTime
        {
            get
            {
                return this._startTime;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and null versus any value as
                // different. Clearing the time raises a change; clearing it a second time does
                // not.
                if (Nullable.Equals<DateTime>(this._startTime, value))
                {
                    return;
                }
                this._startTime = value;
                this.OnPropertyChanged(nameof(StartTime));
            }
        }

        public int SessionLength
        {
            get
            {
                return this._sessionLength;
            }
            set
            {
                if (this._sessionLength == value)
                {
                    return;
                }
                this._sessionLength = value;
                this.OnPropertyChanged(nameof(SessionLength));
            }
        }

        public string Price
        {
            get
            {
                return this._price;
            }
            set
            {
                // Price is a string kept apart from the decimal Cost; the two are compared and
                // notified independently, and neither setter updates the other.
                if (string.Equals(this._price, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._price = value;
                this.OnPropertyChanged(nameof(Price));
            }
        }

        public decimal Cost
        {
            get
            {
                return this._cost;
            }
            set
            {
                // decimal.Equals compares numeric value, not scale: changing 12.5 to 12.50 returns
                // early, and the stored value keeps its old scale.
                if (decimal.Equals(this._cost, value))
                {
                    return;
                }
                this._cost = value;
                this.OnPropertyChanged(nameof(Cost));
            }
        }

        public int MembershipLimit
        {
            get
            {
                return this._membershipLimit;
            }
            set
            {
                // MembershipLimit, ReservedSpaces and StudentCount are stored as given; nothing
                // here derives remaining places from them or keeps them consistent with each
                // other.
                if (this._membershipLimit == value)
                {
                    return;
                }
                this._membershipLimit = value;
                this.OnPropertyChanged(nameof(MembershipLimit));
            }
        }

        public int ReservedSpaces
        {
            get
            {
                return this._reservedSpaces;
            }
            set
            {
                if (this._reservedSpaces == value)
                {
                    return;
                }
                this._reservedSpaces = value;
                this.OnPropertyChanged(nameof(ReservedSpaces));
            }
        }

        public int StudentCount
        {
            get
            {
                return this._studentCount;
            }
            set
            {
                if (this._studentCount == value)
                {
                    return;
                }
                this._studentCount = value;
                this.OnPropertyChanged(nameof(StudentCount));
            }
        }

        public string StudentIDs
        {
            get
            {
                return this._studentIDs;
            }
            set
            {
                // StudentIDs and StudentCount have independent setters; assigning one does not
                // recompute or notify the other.
                if (string.Equals(this._studentIDs, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._studentIDs = value;
                this.OnPropertyChanged(nameof(StudentIDs));
            }
        }

        public bool IsOfflinePaymentEnabled
        {
            get
            {
                return this._isOfflinePaymentEnabled;
            }
            set
            {
                if (this._isOfflinePaymentEnabled == value)
                {
                    return;
                }
                this._isOfflinePaymentEnabled = value;
                this.OnPropertyChanged(nameof(IsOfflinePaymentEnabled));
            }
        }

        public bool IsWaitingListEnabled
        {
            get
            {
                return this._isWaitingListEnabled;
            }
            set
            {
                if (this._isWaitingListEnabled == value)
                {
                    return;
                }
                this._isWaitingListEnabled = value;
                this.OnPropertyChanged(nameof(IsWaitingListEnabled));
            }
        }

        public int NumberOfInstalments
        {
            get
            {
                return this._numberOfInstalments;
            }
            set
            {
                // No range check is applied, so zero or a negative count is stored and notified
                // like any other value.
                if (this._numberOfInstalments == value)
                {
                    return;
                }
                this._numberOfInstalments = value;
                this.OnPropertyChanged(nameof(NumberOfInstalments));
            }
        }

        public int QUALEDORBuyingOption
        {
            get
            {
                return this._qualedorBuyingOption;
            }
            set
            {
                if (this._qualedorBuyingOption == value)
                {
                    return;
                }
                this._qualedorBuyingOption = value;
                this.OnPropertyChanged(nameof(QUALEDORBuyingOption));
            }
        }

        public int StudentCountInNextSession
        {
            get
            {
                return this._studentCountInNextSession;
            }
            set
            {
                if (this._studentCountInNextSession == value)
                {
                    return;
                }
                this._studentCountInNextSession = value;
                this.OnPropertyChanged(nameof(StudentCountInNextSession));
            }
        }

        public List<string> ClubScheduleDays
        {
            get
            {
                return this._clubScheduleDays;
            }
            set
            {
                // object.Equals on two lists falls back to reference equality, because List<T>
                // does not override Equals. Adding or removing items in the existing list raises
                // nothing, so a new list instance must be assigned to refresh bindings.
                if (object.Equals((object)this._clubScheduleDays, (object)value))
                {
                    return;
                }
                this._clubScheduleDays = value;
                // ClubDaysFormatted has no backing field and is computed from this list, so it is
                // announced here, before ClubScheduleDays itself.
                this.OnPropertyChanged(nameof(ClubDaysFormatted));
                this.OnPropertyChanged(nameof(ClubScheduleDays));
            }
        }

        public List<ClubScheduleDTO> ClubSchedule
        {
            get
            {
                return this._clubSchedule;
            }
            set
            {
                // This uses the same reference check as ClubScheduleDays, but no derived property
                // depends on ClubSchedule, so only its own name is raised.
                if (object.Equals((object)this._clubSchedule, (object)value))
                {
                    return;
                }
                this._clubSchedule = value;
                this.OnPropertyChanged(nameof(ClubSchedule));
            }
        }

        public int AttachedProductID
        {
            get
            {
                return this._attachedProductID;
            }
            set
            {
                if (this._attachedProductID == value)
                {
                    return;
                }
                this._attachedProductID = value;
                this.OnPropertyChanged(nameof(AttachedProductID));
            }
        }

        public bool ConsentRequired
        {
            get
            {
                return this._consentRequired;
            }
            set
            {
                if (this._consentRequired == value)
                {
                    return;
                }
                this._consentRequired = value;
                this.OnPropertyChanged(nameof(ConsentRequired));
            }
        }

        public string ConsentMessage
        {
            get
            {
                return this._consentMessage;
            }
            set
            {
                // ConsentMessage and ConsentRequired are stored separately; setting one neither
                // checks nor changes the other.
                if (string.Equals(this._consentMessage, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._consentMessage = value;
                this.OnPropertyChanged(nameof(ConsentMessage));
            }
        }

        public bool IsPartPay
        {
            get
            {
                return this._isPartPay;
            }
            set
            {
                if (this._isPartPay == value)
                {
                    return;
                }
                this._isPartPay = value;
                this.OnPropertyChanged(nameof(IsPartPay));
            }
        }

        public string ActiveStudentIDs
        {
            get
            {
                return this._activeStudentIDs;
            }
            set
            {
                if (string.Equals(this._activeStudentIDs, value, StringComparison.Ordinal))
                {
                    // This string is compared whole and ordinally, like StudentIDs; the class does
                    // not relate the two id strings to each other.
                    return;
                }
                this._activeStudentIDs = value;
                this.OnPropertyChanged(nameof(ActiveStudentIDs));
            }
        }

        public decimal PriceOptionMin
        {
            get
            {
                return this._priceOptionMin;
            }
            set
            {
                // This uses the same numeric decimal comparison as Cost, so a scale-only change
                // such as 3 to 3.00 is ignored.
                if (decimal.Equals(this._priceOptionMin, value))
                {
                    return;
                }
                this._priceOptionMin = value;
                this.OnPropertyChanged(nameof(PriceOptionMin));
            }
        }

        /// <summary>
        /// Takes the first three characters of each day name and joins them with a comma and a
        /// space, e.g. ["Monday", "Thursday"] gives "Mon, Thu" and an empty list gives an empty
        /// string. It needs a non-null list whose entries are non-null and at least three
        /// characters long, because Substring(0, 3) runs on each entry. The value is recomputed on
        /// every read.
        /// </summary>
        public string ClubDaysFormatted => string.Join(", ", Enumerable.Select<string, string>((IEnumerable<string>)this.ClubScheduleDays, (Func<string, string>)(csd => csd.Substring(0, 3))));

        /// <summary>
        /// Raised by the setters after a real change; handlers run synchronously on the thread that
        /// made the assignment.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This method is not virtual and takes the name as an argument, so subclasses cannot
        /// intercept notifications and each caller chooses which name to raise.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            // The null-conditional invoke reads PropertyChanged once, so raising with no
            // subscribers does nothing. Each raise allocates a new PropertyChangedEventArgs.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
