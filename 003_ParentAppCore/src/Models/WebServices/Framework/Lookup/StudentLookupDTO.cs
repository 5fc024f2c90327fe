/*
 * Holds the lookup lists used for student details, such as countries of birth, languages,
 * ethnicities and nationalities, each as a collection property that raises PropertyChanged when a
 * different collection is assigned. Every setter follows the same steps: compare the new
 * collection with the stored one, return early if they match, otherwise store it and notify using
 * the property's own name. Only replacing a whole collection notifies; adding or removing items
 * inside a stored collection raises nothing here.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace ParentApp.Core.Models.WebServices.Framework.Lookup;


public class StudentLookupDTO : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    private ICollection<CountryOfBirthDTO> _countryOfBirth;
    public ICollection<CountryOfBirthDTO> CountryOfBirth
    { 
        get => _countryOfBirth;
        set
        {
            // Static object.Equals treats two nulls as equal and, for collection types that don't
            // override Equals, compares references, so assigning the same instance again raises no
            // event while an equal but distinct collection does.
            if (Equals(_countryOfBirth, value))
                return;

            _countryOfBirth = value;
            OnPropertyChanged();
        }
    }

    private ICollection<LanguageDTO> _lookupLanguage;

    /// <summary>
    /// Backed by _lookupLanguage; the event reports "Languages", the property name filled in by
    /// CallerMemberName, not the field name.
    /// </summary>
    public ICollection<LanguageDTO> Languages
    {
        get => _lookupLanguage;
        set
        {
            if (Equals(_lookupLanguage, value))
                return;

            _lookupLanguage = value;
            OnPropertyChanged();
        }
    }
    private ICollection<LanguageTypeDTO> _lookupLanguageType;

    public ICollection<LanguageTypeDTO> LanguageTypes
    {
        get => _lookupLanguageType;
        set
        {
            if (Equals(_lookupLanguageType, value))
                return;

            _lookupLanguageType = value;
            OnPropertyChanged();
        }
    }
    private ICollection<ReligiousAffiliationDTO> _religiousAffiliation;

    public ICollection<ReligiousAffiliationDTO> ReligiousAffiliations
    {
        get => _religiousAffiliation;
        set
        {
            if (Equals(_religiousAffiliation, value))
                return;

            _religiousAffiliation = value;
            OnPropertyChanged();
        }       
    }
    private ICollection<EthnicityDTO> _lookupEthnicity;

    public ICollection<EthnicityDTO> Ethnicities
    {
        get => _lookupEthnicity;
        set
        {
            if (Equals(_lookupEthnicity, value))
                return;

            _lookupEthnicity = value;
            OnPropertyChanged();
        }
    }

    private ICollection<RefugeeAsylumSeekerDTO> _lookupRefugeeAsylumSeekerType;

    public ICollection<RefugeeAsylumSeekerDTO> RefugeeAsylumSeekerTypes
    {
        get => _lookupRefugeeAsylumSeekerType;
        set
        {
            if (Equals(_lookupRefugeeAsylumSeekerType, value))
                return;

            _lookupRefugeeAsylumSeekerType = value;
            OnPropertyChanged();
        }
    }
    private ICollection<GypsyCodeDTO> _lookupGypsyCode;

    public ICollection<GypsyCodeDTO> GypsyCodes
    {
        get => _lookupGypsyCode;
        set
        {
            if (Equals(_lookupGypsyCode, value))
                return;

            _lookupGypsyCode = value;
            OnPropertyChanged();
        }
    }
    private ICollection<NationalityDTO> _lookupNationality;

    public ICollection<NationalityDTO> Nationalities
    {
        get => _lookupNationality;
        set
        {
            if (Equals(_lookupNationality, value))
                return;

            _lookupNationality = value;
            OnPropertyChanged();
        }
    }
    private ICollection<ServiceChildrenInEducationDTO> _lookupScie;

    public ICollection<ServiceChildrenInEducationDTO> ServiceChildrenInEducation
    {
        get => _lookupScie;
        set
        {
            if (Equals(_lookupScie, value))
                return;

            _lookupScie = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// With no argument the compiler supplies the calling property's name; the null-conditional
    /// call skips raising when nothing is subscribed.
    /// </summary>
    protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
