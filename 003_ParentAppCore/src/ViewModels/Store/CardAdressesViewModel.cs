/*
 * Manages a page's list of saved card addresses and a sheet for adding, editing or deleting one
 * address. InitializeAsync loads the list from the card address store and marks only its first
 * entry selected. The present commands set PresentedAddress and the add/update mode before opening
 * the sheet. AddUpdateAddressAsync checks the three fields, then calls the add or the update
 * helper according to that mode. Each of the add, update and delete helpers closes the sheet and
 * puts a new blank address into PresentedAddress in its finally block, whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Store;
using ParentApp.Core.Models.Store;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;

namespace ParentApp.Core.ViewModels.Store;

public partial class CardAdressesViewModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly ICardAddressStore _cardAddressStore;

    private ObservableCollection<SavedCardAddress> _savedAddresses;
    public ObservableCollection<SavedCardAddress> SavedAddresses
    {
        get => _savedAddresses;
        private set
        {
            // ObservableCollection does not override Equals, so this is a reference check and
            // assigning the same instance raises no change.
            if (Equals(_savedAddresses, value))
            {
                return;
            }

            _savedAddresses = value;

            // SelectAddressCommand is notified as well, so bindings that read the command
            // alongside the list refresh when the collection is replaced.
            OnPropertyChanged(nameof(SelectAddressCommand));
            OnPropertyChanged(nameof(SavedAddresses));
        }
    }

    /// <summary>
    /// In update mode this is the very instance passed to PresentUpdateAddress, so edits in the
    /// sheet change that object directly.
    /// </summary>
    private SavedCardAddress _presentedAddress;
    public SavedCardAddress PresentedAddress
    {
        get => _presentedAddress;
        set
        {
            if (Equals(_presentedAddress, value))
            {
                return;
            }
            _presentedAddress = value;
            OnPropertyChanged(nameof(PresentedAddress));
        }
    }

    private bool _isPresented;
    public bool IsPresented
    {
        get => _isPresented;
        set
        {
            if (_isPresented == value)
                return;
            _isPresented = value;

            OnPropertyChanged(nameof(IsPresented));
        }
    }

    /// <summary>
    /// The flag picks add or update mode; the three original fields snapshot the values at
    /// PresentUpdateAddress so a failed update can restore them.
    /// </summary>
    private bool _isUpdateAddress;
    private string? _originalAddress;
    private string? _originalCity;
    private string? _originalPostCode;

    /// <summary>
    /// These computed properties raise no change themselves; the present commands raise it after
    /// changing _isUpdateAddress.
    /// </summary>
    public string AddUpdateButtonTitle
    {
        get => _isUpdateAddress ? "Update Address" : "Add Address";
    }


    public bool IsDeleteButtonVisible
    {
        get => _isUpdateAddress ? true : false;
    }

    public CardAdressesViewModel(IPageService pageService,
                                 ICardAddressStore cardAddressStore)
    {
        _pageService = pageService;
        _cardAddressStore = cardAddressStore;

        // Both go through their setters so change notifications fire, and PresentedAddress starts
        // blank instead of null.
        SavedAddresses = new ();
        PresentedAddress = new SavedCardAddress();

        _isUpdateAddress = false;
    }

    [RelayCommand]
    private void PresentNewAddressSheet()
    {
        PresentedAddress = new SavedCardAddress();
        _isUpdateAddress = false;
        OnPropertyChanged(nameof(IsDeleteButtonVisible));
        OnPropertyChanged(nameof(AddUpdateButtonTitle));
        this.IsPresented = true;
    }

    [RelayCommand]
    private void PresentUpdateAddress(SavedCardAddress cardAddress)
    {
        PresentedAddress = cardAddress;
        // The snapshot is taken before any editing, which is what the rollback in
        // UpdatePresentedAddressAsync depends on.
        _originalAddress = cardAddress.Address;
        _originalCity = cardAddress.City;
        _originalPostCode = cardAddress.PostCode;
        _isUpdateAddress = true;
        OnPropertyChanged(nameof(IsDeleteButtonVisible));
        OnPropertyChanged(nameof(AddUpdateButtonTitle));
        this.IsPresented = true;
    }

    [RelayCommand]
    private void SelectAddress(SavedCardAddress address)
    {
        // Clears every flag and then sets the given address; if that address is not in the list,
        // the list ends with none selected.
        foreach (var existingAddress in this.SavedAddresses)
        {
            existingAddress.IsSelected = false;
        }
        address.IsSelected = true;
    }

    [RelayCommand]
    private async Task AddUpdateAddressAsync()
    {
        // Validations
        if (string.IsNullOrEmpty(this.PresentedAddress.Address))
        {
            // Checks stop at the first empty field with one alert; for example an empty City gives
            // "Please enter city", makes no store call and leaves the sheet open. Whitespace
            // counts as filled.
            await _pageService.DisplayAlert("", "Please enter address", "OK");
            return;
        }
        if (string.IsNullOrEmpty(this.PresentedAddress.City))
        {
            await _pageService.DisplayAlert("", "Please enter city", "OK");
            return;
        }
        if (string.IsNullOrEmpty(this.PresentedAddress.PostCode))
        {
            await _pageService.DisplayAlert("", "Please enter postcode", "OK");
            return;
        }
        if (_isUpdateAddress)
        {
            await UpdatePresentedAddressAsync();
        }
        else
        {
            await AddPresentedAddressAsync();
        }
    }

    [RelayCommand]
    private async Task DeleteAddressAsync()
    {
        // The call returns true when the user picks "Yes".
        var result = await _pageService.DisplayAlert("", "Are you sure to delete the address?", "Yes", "No", AlertType.Warning);
        if (result)
        {
            await DeletePresentedAddressAsync();
        }
    }

    private async Task AddPresentedAddressAsync()
    {
        try
        {
            if (this.PresentedAddress is null)
                return;

            // Duplicates are looked up in the store, not the in-memory list, using exact,
            // case-sensitive matches on all three fields, so "1 High St" and "1 high st" count as
            // different.
            var savedAddresses = await _cardAddressStore.GetSavedCardAddressesAsync();
            SavedCardAddress? oldAddress = savedAddresses.FirstOrDefault(a =>
            a.Address.Equals(this.PresentedAddress.Address)
            && a.City.Equals(this.PresentedAddress.City)
            && a.PostCode.Equals(this.PresentedAddress.PostCode));

            if(oldAddress is not null)
            {
                await _pageService.DisplayAlert("", "This address is already saved.", "OK");
                // The finally block still runs here, so the sheet closes and the entered values
                // are discarded.
                return;
            }
            // A newly added address becomes the selected one, so every other flag is cleared
            // once it is stored.
            this.PresentedAddress.IsSelected = true;
            // The store call comes before the list is changed, so if the call throws the entry is
            // not shown.
            await _cardAddressStore.AddSavedCardAddressAsync(this.PresentedAddress);
            foreach (var existingAddress in this.SavedAddresses)
            {
                existingAddress.IsSelected = false;
            }
            this.SavedAddresses.Add(this.PresentedAddress);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            // A failed store call leaves the list unchanged but still shows an alert.
            await _pageService.DisplayAlert("", "Unable to save the address.", "OK");
        }
        finally
        {
            this.IsPresented = false;
            this.PresentedAddress = new SavedCardAddress();
            // Raised again so bindings re-read the list even though the collection instance is the
            // same.
            OnPropertyChanged(nameof(SavedAddresses));
        }
    }

    private async Task UpdatePresentedAddressAsync()
    {
        try
        {
            if (this.PresentedAddress is null)
                return;

            // The list already shows the edits because it holds the same object, so no list change
            // is needed on success.
            await _cardAddressStore.UpdateSavedCardAddressAsync(this.PresentedAddress);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            // On failure the snapshot is written back onto that shared object, undoing the edits
            // shown in the list.
            this.PresentedAddress.Address = _originalAddress;
            this.PresentedAddress.City = _originalCity;
            this.PresentedAddress.PostCode = _originalPostCode;
            await _pageService.DisplayAlert("", "Unable to update the address.", "OK");
        }
        finally
        {
            this.IsPresented = false;
            this.PresentedAddress = new SavedCardAddress();
            OnPropertyChanged(nameof(SavedAddresses));
        }
    }


    private async Task DeletePresentedAddressAsync()
    {
        try
        {
            if (this.PresentedAddress is null)
                return;

            await _cardAddressStore.DeleteSavedCardAddressAsync(this.PresentedAddress);
            // The flag is read before removal. For example, if the list is [A, B, C] and the
            // selected B is deleted, A becomes selected.
            var wasSelected = this.PresentedAddress.IsSelected;
            this.SavedAddresses.Remove(this.PresentedAddress);
            if(wasSelected && this.SavedAddresses.Count > 0)
            {
                this.SavedAddresses.First().IsSelected = true;
            }
        }
        catch (Exception ex)
        {
            // A failure here is only logged, with no alert, and the list keeps the entry.
            Console.WriteLine(ex);
        }
        finally
        {
            this.IsPresented = false;
            this.PresentedAddress = new SavedCardAddress();
            OnPropertyChanged(nameof(SavedAddresses));
        }
    }

    public override async Task InitializeAsync()
    {
        // Replaces the collection through the setter, then ignores the stored IsSelected flags so
        // that only the first entry is selected.
        this.SavedAddresses = (await _cardAddressStore.GetSavedCardAddressesAsync()).ToObservableCollection();
        foreach (var address in this.SavedAddresses)
        {
            address.IsSelected = false;
        }
        if (this.SavedAddresses.Count > 0)
        {
            this.SavedAddresses.First().IsSelected = true;
        }
    }

}
