/*
 * Holds one club charge row for data binding. Each settable property has a backing field, and its
 * setter returns early when the new value equals the stored one; otherwise it stores the value and
 * raises PropertyChanged through OnPropertyChanged. IsSelected drives the computed Icon, so its
 * setter also raises a second notification for Icon. No other property depends on another.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips
{
    public class ClubChargesDTO : INotifyPropertyChanged
    {
        private int _clubChargeID;
        private int _clubID;
        private string _chargeCode;
        private string _chargeName;
        private decimal _cost;
        private bool _isDefault;
        private bool _isActive;
        private bool _inUse;
        private bool _isForParents;
        private bool _isSelected;
        private string _sortName;
        private string _chargeNameDescription;

        public int ClubChargeID
        {
            get => _clubChargeID;
            set
            {
                // The early return means assigning the current value again raises no
                // PropertyChanged, so rebinding the same row does not refresh its views.
                if (_clubChargeID == value) return;
                _clubChargeID = value;
                OnPropertyChanged();
            }
        }

        public int ClubID
        {
            get => _clubID;
            set
            {
                if (_clubID == value) return;
                _clubID = value;
                OnPropertyChanged();
            }
        }

        public string ChargeCode
        {
            get => _chargeCode;
            set
            {
                // String == compares contents ordinally: "A" to "a" raises a change, null to null
                // does not, and null to an empty string does.
                if (_chargeCode == value) return;
                _chargeCode = value;
                OnPropertyChanged();
            }
        }

        public string ChargeName
        {
            get => _chargeName;
            set
            {
                if (_chargeName == value) return;
                _chargeName = value;
                OnPropertyChanged();
            }
        }

        public decimal Cost
        {
            get => _cost;
            set
            {
                // Decimal equality compares numeric value, not scale, so changing 5.0 to 5.00
                // counts as no change and raises nothing.
                if (_cost == value) return;
                _cost = value;
                OnPropertyChanged();
            }
        }

        public bool IsDefault
        {
            get => _isDefault;
            set
            {
                if (_isDefault == value) return;
                _isDefault = value;
                OnPropertyChanged();
            }
        }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive == value) return;
                _isActive = value;
                OnPropertyChanged();
            }
        }

        public bool InUse
        {
            get => _inUse;
            set
            {
                if (_inUse == value) return;
                _inUse = value;
                OnPropertyChanged();
            }
        }

        public bool IsForParents
        {
            get => _isForParents;
            set
            {
                if (_isForParents == value) return;
                _isForParents = value;
                OnPropertyChanged();
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                OnPropertyChanged();
                // Icon has no setter or field, so bindings to it refresh only because this extra
                // notification follows each real change of IsSelected.
                OnPropertyChanged(nameof(Icon));
            }
        }

        /// <summary>
        /// Computed on every read from IsSelected: true gives the checked image name and false
        /// gives the unchecked one.
        /// </summary>
        public string Icon => IsSelected ? "circle_checked.png" : "circle_unchecked.png";

        public string SortName
        {
            get => _sortName;
            set
            {
                if (_sortName == value) return;
                _sortName = value;
                OnPropertyChanged();
            }
        }

        public string ChargeNameDescription
        {
            get => _chargeNameDescription;
            set
            {
                if (_chargeNameDescription == value) return;
                _chargeNameDescription = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the calling property's name when a setter calls
        /// this without arguments. Because the method is virtual, a subclass can hook every
        /// notification. The null-conditional invoke makes raising with no subscribers a no-op.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
