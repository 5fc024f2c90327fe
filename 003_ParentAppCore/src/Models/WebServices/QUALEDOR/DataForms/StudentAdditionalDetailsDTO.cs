/*
 * Holds a student's extra personal, background and medical details. Most of them are paired string
 * fields, one ending in Val and one in Text, alongside an arrival date, two single strings and a
 * collection of previous schools. Every setter follows the same pattern: compare the new value
 * with the stored one and return early if they are equal, otherwise store it and raise
 * PropertyChanged through OnPropertyChanged, so listeners only hear about real changes. No setter
 * touches any field but its own, so a Val and its Text stay consistent only if whoever fills the
 * object sets both.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;

/// <inheritdoc cref="INotifyPropertyChanged"/>
public class StudentAdditionalDetailsDTO : INotifyPropertyChanged
{
    /// <summary>
    /// The default! initialisers only quiet nullable warnings. Until a setter runs, each string
    /// field is still null at runtime, and the getters return that null.
    /// </summary>
    string genderVal = default!;
    string genderText = default!;
    string birthCountryVal = default!;
    string birthCountryText = default!;
    /// <summary>
    /// Left unset, this is default(DateTime), that is DateTime.MinValue, because the type has no
    /// null to mark a missing date.
    /// </summary>
    DateTime countryArrivalDate;
    string religiousAffiliationVal = default!;
    string religiousAffiliationText = default!;
    string ethnicityVal = default!;
    string ethnicityText = default!;
    string refugeeAsylumSeekerTypeVal = default!;
    string refugeeAsylumSeekerTypeText = default!;
    string gypsyCodeVal = default!;
    string gypsyCodeText = default!;
    string nationalityVal = default!;
    string nationalityText = default!;
    string serviceChildrenInEducationVal = default!;
    string serviceChildrenInEducationText = default!;
    string nhsNumber = default!;
    string emergencyConsentGivenToSchool = default!;
    string bloodGroupVal = default!;
    string bloodGroupText = default!;
    string paramedicalSupportTypeVal = default!;
    string paramedicalSupportTypeText = default!;
    string surgeryVal = default!;
    string surgeryText = default!;
    string medicalConditionVal = default!;
    string medicalConditionText = default!;
    string disabilityVal = default!;
    string disabilityText = default!;
    /// <summary>
    /// Like the strings, this is null until PreviousSchools is assigned, so readers cannot assume
    /// an empty collection exists.
    /// </summary>
    ObservableCollection<StudentPreviousSchoolDTO> previousSchools = default!;

    /// <summary>
    /// Raised once for each effective change, carrying the changed property's name. With no
    /// subscriber, OnPropertyChanged does nothing.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    public string GenderVal
    {
        get => genderVal;
        set
        {
            // The ordinal comparison is exact and case-sensitive: going from "a" to "A" counts as
            // a change and raises the event, while assigning an equal string does not.
            // string.Equals treats two nulls as equal, so assigning null to a fresh instance
            // stores nothing new and stays silent.
            if (string.Equals(genderVal, value, StringComparison.Ordinal)) return;
            genderVal = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Setting this Text half never updates GenderVal, and setting GenderVal never clears it; each
    /// pair below behaves the same way.
    /// </summary>
    public string GenderText
    {
        get => genderText;
        set
        {
            if (string.Equals(genderText, value, StringComparison.Ordinal)) return;
            genderText = value;
            OnPropertyChanged();
        }
    }

    public string BirthCountryVal
    {
        get => birthCountryVal;
        set
        {
            if (string.Equals(birthCountryVal, value, StringComparison.Ordinal)) return;
            birthCountryVal = value;
            OnPropertyChanged();
        }
    }

    public string BirthCountryText
    {
        get => birthCountryText;
        set
        {
            if (string.Equals(birthCountryText, value, StringComparison.Ordinal)) return;
            birthCountryText = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The setter stores the value exactly as given, with its time part and Kind, without
    /// truncating it to a date.
    /// </summary>
    public DateTime CountryArrivalDate
    {
        get => countryArrivalDate;
        set
        {
            // DateTime.Equals compares ticks only and ignores Kind. Assigning the same instant
            // with a different Kind therefore returns early, keeps the old Kind and raises no
            // event.
            if (DateTime.Equals(countryArrivalDate, value)) return;
            countryArrivalDate = value;
            OnPropertyChanged();
        }
    }

    public string ReligiousAffiliationVal
    {
        get => religiousAffiliationVal;
        set
        {
            if (string.Equals(religiousAffiliationVal, value, StringComparison.Ordinal)) return;
            religiousAffiliationVal = value;
            OnPropertyChanged();
        }
    }

    public string ReligiousAffiliationText
    {
        get => religiousAffiliationText;
        set
        {
            if (string.Equals(religiousAffiliationText, value, StringComparison.Ordinal)) return;
            religiousAffiliationText = value;
            OnPropertyChanged();
        }
    }

    public string EthnicityVal
    {
        get => ethnicityVal;
        set
        {
            if (string.Equals(ethnicityVal, value, StringComparison.Ordinal)) return;
            ethnicityVal = value;
            OnPropertyChanged();
        }
    }

    public string EthnicityText
    {
        get => ethnicityText;
        set
        {
            if (string.Equals(ethnicityText, value, StringComparison.Ordinal)) return;
            ethnicityText = value;
            OnPropertyChanged();
        }
    }

    public string RefugeeAsylumSeekerTypeVal
    {
        get => refugeeAsylumSeekerTypeVal;
        set
        {
            if (string.Equals(refugeeAsylumSeekerTypeVal, value, StringComparison.Ordinal)) return;
            refugeeAsylumSeekerTypeVal = value;
            OnPropertyChanged();
        }
    }

    public string RefugeeAsylumSeekerTypeText
    {
        get => refugeeAsylumSeekerTypeText;
        set
        {
            if (string.Equals(refugeeAsylumSeekerTypeText, value, StringComparison.Ordinal)) return;
            refugeeAsylumSeekerTypeText = value;
            OnPropertyChanged();
        }
    }

    public string GypsyCodeVal
    {
        get => gypsyCodeVal;
        set
        {
            if (string.Equals(gypsyCodeVal, value, StringComparison.Ordinal)) return;
            gypsyCodeVal = value;
            OnPropertyChanged();
        }
    }

    public string GypsyCodeText
    {
        get => gypsyCodeText;
        set
        {
            if (string.Equals(gypsyCodeText, value, StringComparison.Ordinal)) return;
            gypsyCodeText = value;
            OnPropertyChanged();
        }
    }

    public string NationalityVal
    {
        get => nationalityVal;
        set
        {
            if (string.Equals(nationalityVal, value, StringComparison.Ordinal)) return;
            nationalityVal = value;
            OnPropertyChanged();
        }
    }

    public string NationalityText
    {
        get => nationalityText;
        set
        {
            if (string.Equals(nationalityText, value, StringComparison.Ordinal)) return;
            nationalityText = value;
            OnPropertyChanged();
        }
    }

    public string ServiceChildrenInEducationVal
    {
        get => serviceChildrenInEducationVal;
        set
        {
            if (string.Equals(serviceChildrenInEducationVal, value, StringComparison.Ordinal)) return;
            serviceChildrenInEducationVal = value;
            OnPropertyChanged();
        }
    }

    public string ServiceChildrenInEducationText
    {
        get => serviceChildrenInEducationText;
        set
        {
            if (string.Equals(serviceChildrenInEducationText, value, StringComparison.Ordinal)) return;
            serviceChildrenInEducationText = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Unlike most properties here, NHSNumber and EmergencyConsentGivenToSchool have no Val/Text
    /// partner. Each is a single free string with the same ordinal change check.
    /// </summary>
    public string NHSNumber
    {
        get => nhsNumber;
        set
        {
            if (string.Equals(nhsNumber, value, StringComparison.Ordinal)) return;
            nhsNumber = value;
            OnPropertyChanged();
        }
    }

    public string EmergencyConsentGivenToSchool
    {
        get => emergencyConsentGivenToSchool;
        set
        {
            if (string.Equals(emergencyConsentGivenToSchool, value, StringComparison.Ordinal)) return;
            emergencyConsentGivenToSchool = value;
            OnPropertyChanged();
        }
    }

    public string BloodGroupVal
    {
        get => bloodGroupVal;
        set
        {
            if (string.Equals(bloodGroupVal, value, StringComparison.Ordinal)) return;
            bloodGroupVal = value;
            OnPropertyChanged();
        }
    }

    public string BloodGroupText
    {
        get => bloodGroupText;
        set
        {
            if (string.Equals(bloodGroupText, value, StringComparison.Ordinal)) return;
            bloodGroupText = value;
            OnPropertyChanged();
        }
    }

    public string ParamedicalSupportTypeVal
    {
        get => paramedicalSupportTypeVal;
        set
        {
            if (string.Equals(paramedicalSupportTypeVal, value, StringComparison.Ordinal)) return;
            paramedicalSupportTypeVal = value;
            OnPropertyChanged();
        }
    }

    public string ParamedicalSupportTypeText
    {
        get => paramedicalSupportTypeText;
        set
        {
            if (string.Equals(paramedicalSupportTypeText, value, StringComparison.Ordinal)) return;
            paramedicalSupportTypeText = value;
            OnPropertyChanged();
        }
    }

    public string SurgeryVal
    {
        get => surgeryVal;
        set
        {
            if (string.Equals(surgeryVal, value, StringComparison.Ordinal)) return;
            surgeryVal = value;
            OnPropertyChanged();
        }
    }

    public string SurgeryText
    {
        get => surgeryText;
        set
        {
            if (string.Equals(surgeryText, value, StringComparison.Ordinal)) return;
            surgeryText = value;
            OnPropertyChanged();
        }
    }

    public string MedicalConditionVal
    {
        get => medicalConditionVal;
        set
        {
            if (string.Equals(medicalConditionVal, value, StringComparison.Ordinal)) return;
            medicalConditionVal = value;
            OnPropertyChanged();
        }
    }

    public string MedicalConditionText
    {
        get => medicalConditionText;
        set
        {
            if (string.Equals(medicalConditionText, value, StringComparison.Ordinal)) return;
            medicalConditionText = value;
            OnPropertyChanged();
        }
    }

    public string DisabilityVal
    {
        get => disabilityVal;
        set
        {
            if (string.Equals(disabilityVal, value, StringComparison.Ordinal)) return;
            disabilityVal = value;
            OnPropertyChanged();
        }
    }

    public string DisabilityText
    {
        get => disabilityText;
        set
        {
            if (string.Equals(disabilityText, value, StringComparison.Ordinal)) return;
            disabilityText = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<StudentPreviousSchoolDTO> PreviousSchools
    {
        get => previousSchools;
        set
        {
            // Only a different collection instance raises PropertyChanged, even one with equal
            // contents. Adding or removing schools in the current collection is reported by the
            // ObservableCollection's own CollectionChanged event, not here.
            if (ReferenceEquals(previousSchools, value)) return;
            previousSchools = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// CallerMemberName fills propertyName with the calling member's name, so the setters call this
    /// with no argument. A caller that is not the property itself must pass the name explicitly, or
    /// its own member name is sent instead.
    /// </summary>
    protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        // The null-conditional call skips the raise when nobody has subscribed. Handlers run
        // synchronously on the setter's thread before the setter returns, so they already see the
        // new field value.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
