/*
 * Backs a page that adds a student address to a data collection form, either a UK address picked
 * from a postcode lookup or an address abroad typed in line by line. Navigation first passes in
 * the form and, optionally, an existing address through ApplyQueryAttributes, and InitializeAsync
 * then reads both to fill the selections, so that order is needed. The chosen country decides
 * whether the UK path is used. On that path, postcode text triggers the lookup and a selection
 * sheet. Saving validates the fields, writes the address onto the form, sends it for forms that
 * are not admissions, and closes the page.
 */
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Framework;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.Models.WebServices.Framework.Lookup;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using AppFramework.Core.PageModels.Decorators;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms;

[AddINotifyPropertyChangedInterface]
public partial class AddAddressPageModel : PageModelBase
{
    public AddAddressPageModel(
        IPageService pageService,
        ILookupDataServices lookupDataServices,
        IDataCollectionManager dataCollectionManager)
    {
        _pageService = pageService;
        _lookupDataServices = lookupDataServices;
        _dataCollectionManager = dataCollectionManager;
    }

	#region Properties

	private readonly IPageService _pageService;
    private readonly ILookupDataServices _lookupDataServices;
    private readonly IDataCollectionManager _dataCollectionManager;
    private StudentAddressDTO _selectedAddress;

	public DataCollectionForm Form { get; set; }

    public CountryDTO SelectedCountry { get; set; }

    public PostCodeAddressDTO SelectedUKPostCode { get; set; }

	public AddressTypeDTO SelectedAddressType { get; set; }

	public InputState AddressTypeInputState { get; set; }

	public InputState UKPostCodeInputState { get; set; }

	public InputState AddressLine1InputState { get; set; }

	public InputState AddressLine2InputState { get; set; }

	public InputState AddressLine3InputState { get; set; }

	public string AbroadPostCode { get; set; }

	public string AddressLine1 { get; set; }

	public string AddressLine2 { get; set; }

	public string AddressLine3 { get; set; }

	public string AddressLine4 { get; set; }

	public string AddressLine5 { get; set; }

	public bool IsUK { get; set; }

	public bool IsPostCodeFocused { get; set; }

    #endregion

    #region Overrides / Events

    /// <summary>
    /// The "Form" entry must be present, since indexing throws KeyNotFoundException without it;
    /// "address" is optional, and when it is absent the page stays in new-address mode.
    /// </summary>
    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        Form = (DataCollectionForm)query["Form"];
        if (query.ContainsKey("address"))
            _selectedAddress = (StudentAddressDTO)query["address"];
    }

    public override Task InitializeAsync()
    {
        // With an existing address, fresh DTOs are built from its fields rather than taken from
        // the form's lookup lists, so the pickers show copies of the stored values.
        if (_selectedAddress != null)
        {
			SelectedAddressType = new AddressTypeDTO()
			{
				AddressTypeID = _selectedAddress.AddressTypeID,
				AddressTypeDescription = _selectedAddress.AddressTypeDescription
			};
            SelectedUKPostCode = new PostCodeAddressDTO()
            {
                AddressID = _selectedAddress.Address.ID,
                UPRN = _selectedAddress.Address.UPRN,
                FlatNameNumber = _selectedAddress.Address.FlatNameNumber,
                BuildingNameNumber = _selectedAddress.Address.BuildingNameNumber,
                Street = _selectedAddress.Address.Street,
                Town = _selectedAddress.Address.Town,
                Locality = _selectedAddress.Address.Locality,
                AdministrativeArea = _selectedAddress.Address.AdministrativeArea,
                PostCode = _selectedAddress.Address.PostCode,
                FormattedAddress = _selectedAddress.Address.FormattedAddress
            };
            // SingleOrDefault throws if two countries share the ID; with no match, the name and
            // description fall back to empty strings while the ID is still kept.
            var country = Form.Countries.SingleOrDefault(c => c.NationalityID == _selectedAddress.Address.NationalityID);
            SelectedCountry = new CountryDTO()
            {
                NationalityID = _selectedAddress.Address.NationalityID,
                NationalityName = country?.NationalityName ?? string.Empty,
                NationalityDescription = country?.NationalityDescription ?? string.Empty
            };
        }    
        else
        {
            // A new address starts on the first country in the list; First throws if
            // Form.Countries is empty.
            SelectedCountry = Form.Countries.First();
        }
        return Task.CompletedTask;
    }

	#endregion

	#region Commands

	[RelayCommand]
	private async Task SelectedItemChangedAsync(CountryDTO country)
	{
		// Only a NationalityName exactly equal to "GBR" (case-sensitive) switches the page onto
		// the UK postcode path.
		IsUK = country.NationalityName.Equals("GBR");
	}

	/// <summary>
	/// Guards TextChangedAsync against running again while an earlier call is still awaiting the
	/// lookup or the selection sheet; overlapping text changes are dropped, not queued.
	/// </summary>
	private bool _isEntryBusy;

	[RelayCommand]
	private async Task TextChangedAsync(TextChangedEventArgs textChangedEventArgs)
	{
		if (_isEntryBusy)
		{
			return;
		}
		_isEntryBusy = true;
		try
		{
			// The pattern matches the shape of a UK postcode, with or without the space, plus the
			// special GIR 0AA form; IsMatch is unanchored, so it succeeds when such a postcode
			// appears anywhere in the text.
			var regex = new Regex("([Gg][Ii][Rr] 0[Aa]{2})|((([A-Za-z][0-9]{1,2})|(([A-Za-z][A-Ha-hJ-Yj-y][0-9]{1,2})|(([A-Za-z][0-9][A-Za-z])|([A-Za-z][A-Ha-hJ-Yj-y][0-9][A-Za-z]?))))\\s?[0-9][A-Za-z]{2})");
			if (regex.IsMatch(textChangedEventArgs.NewTextValue))
			{
				IsPostCodeFocused = false;
				// Stays null if the lookup throws, because the inner catch logs and swallows the
				// error instead of letting it reach the outer handler.
				ICollection<PostCodeAddressDTO> getAddressResponse = null;
				await IsBusyFor(async () =>
				{
                    try
                    {
                        getAddressResponse = await _lookupDataServices.GetAddressByPostCodeAsync(textChangedEventArgs.NewTextValue);
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e, "Get address by post code failed");
                        getAddressResponse = null;
                    }
                });
				// A failed lookup and an empty result both end here with an alert, leaving
				// SelectedUKPostCode as it was.
				if (getAddressResponse is null || !getAddressResponse.Any())
				{
                    await _pageService.DisplayAlert("", "No address found");
                    return;
				}
				// If the sheet is dismissed or returns something other than a PostCodeAddressDTO,
				// the as-cast yields null and the selection is cleared.
				var postCode = await _pageService.DisplaySheetSingleSelection(getAddressResponse, null, true) as PostCodeAddressDTO;
				if (postCode is null)
				{
					SelectedUKPostCode = null;
					return;
				}
				SelectedUKPostCode = postCode;
			}
			else
			{
				// Text that no longer looks like a postcode clears the selection, so ValidateForm
				// flags the UK postcode field until a lookup result is picked again.
				SelectedUKPostCode = null;
			}
		}
		catch (Exception e)
		{
			Logger.Error(e, "Get address by post code failed");
		}
		finally
		{
			// Reset in finally so the guard also opens after the early returns and after errors.
			_isEntryBusy = false;
		}
	}

	[RelayCommand]
	private async Task SaveChangesAsync()
	{
		try
		{
            var validForm = ValidateForm();
            // Validation sets the error states that the page shows and stops here without touching
            // the form.
            if (!validForm) return;

            if (IsUK)
            {
                Form.AddUKAddress(SelectedUKPostCode, SelectedAddressType);
            }
            else
            {
                // AddressLine4, AddressLine5 and AbroadPostCode are not validated and may be null
                // or empty.
                Form.AddAbroadAddress(SelectedCountry.NationalityID, AbroadPostCode, AddressLine1, AddressLine2, AddressLine3, AddressLine4, AddressLine5, SelectedAddressType);
            }

            // Admission forms keep the address only on the Form object here; other forms send
            // their addresses through the manager while the busy state is shown.
            if (!Form.IsAdmission)
            {
                await IsBusyFor(async () =>
                {
                    await _dataCollectionManager.SaveAddressesAsync(Form);
                });
            }

            await _pageService.PopAsync();
        }
		catch (Exception e)
		{
			// On failure the page stays open, so the user can retry. The new address comes off
			// the form again, so that saving again adds it once.
			LogException(e);
			if (!Form.IsAdmission)
				Form.DeleteAddress(Form.Person.Addresses.Last());
			await _pageService.DisplayAlert(string.Empty, AppResources.Dataforms_Alert_SendFailed, AppResources.Ok_Option, AlertType.Error);
		}
    }
	#endregion

    #region Private

    /// <summary>
    /// Every state is reset to Default first so errors from an earlier attempt disappear. All
    /// checks run instead of stopping at the first, so each bad field is flagged at once. Example:
    /// an address abroad with a type chosen and AddressLine2 empty sets only AddressLine2InputState
    /// to Error and returns false.
    /// </summary>
    private bool ValidateForm()
    {
        var validForm = true;
        AddressTypeInputState = InputState.Default;
        UKPostCodeInputState = InputState.Default;
        AddressLine1InputState = InputState.Default;
        AddressLine2InputState = InputState.Default;
        AddressLine3InputState = InputState.Default;

        // An AddressTypeID of 0 counts as no type chosen.
        if (SelectedAddressType is null || SelectedAddressType.AddressTypeID == 0)
        {
			AddressTypeInputState = InputState.Error;
            validForm = false;
        }
		if (IsUK && SelectedUKPostCode is null)
		{
			UKPostCodeInputState = InputState.Error;
			validForm = false;
		}
        if (!IsUK && string.IsNullOrEmpty(AddressLine1))
        {
            AddressLine1InputState = InputState.Error;
            validForm = false;
        }
        if (!IsUK && string.IsNullOrEmpty(AddressLine2))
        {
            AddressLine2InputState = InputState.Error;
            validForm = false;
        }
        if (!IsUK && string.IsNullOrEmpty(AddressLine3))
        {
            AddressLine3InputState = InputState.Error;
            validForm = false;
        }
        return validForm;
    }

    #endregion   
}
