/*
 * Backs a page that adds, edits or deletes one saved card address through ICardAddressStore. The
 * page starts in add mode with an empty address, and ApplyQueryAttributes switches it to edit mode
 * when navigation passes a "CardAddress" value. The add/update command checks three required
 * fields and then either updates the passed address or adds a new one. Adding rejects exact
 * duplicates and makes the new address the only selected one. Deleting asks for confirmation and
 * passes the selection to another address if needed. Each store path pops the page only on
 * success; an exception is written to the console and the page stays open.
 */
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui;
using Microsoft.Maui.Accessibility;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Store;
using ParentApp.Core.Models.Store;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Threading.Tasks;

namespace ParentApp.Core.PageModels.Tabs.Store;

public partial class CardAddressPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly ICardAddressStore _cardAddressStore;

    // Observable properties
    private SavedCardAddress _cardAddress;
    private string _addUpdateButtonTitle;
    private bool _isDeleteButtonVisible;

    /// <summary>
    /// Only ApplyQueryAttributes sets this flag, and AddUpdateAddressAsync reads it to choose
    /// between updating and adding.
    /// </summary>
    private bool _isUpdateAddress = false;

    public SavedCardAddress CardAddress
    {
        get => _cardAddress;
        set
        {
            if (Equals(_cardAddress, value))
            {
                return;
            }

            _cardAddress = value;
            OnPropertyChanged(nameof(CardAddress));
        }
    }

    public string AddUpdateButtonTitle
    {
        get => _addUpdateButtonTitle;
        set
        {
            if (string.Equals(_addUpdateButtonTitle, value, StringComparison.Ordinal))
            {
                return;
            }

            _addUpdateButtonTitle = value;
            OnPropertyChanged(nameof(AddUpdateButtonTitle));
        }
    }

    public bool IsDeleteButtonVisible
    {
        get => _isDeleteButtonVisible;
        set
        {
            if (_isDeleteButtonVisible == value)
                return;

            _isDeleteButtonVisible = value;
            OnPropertyChanged(nameof(IsDeleteButtonVisible));
        }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public CardAddressPageModel(IPageService pageService, ICardAddressStore cardAddressStore)
    {
        _pageService = pageService;
        _cardAddressStore = cardAddressStore;
        // Add mode needs a non-null instance so that bindings and the field checks in
        // AddUpdateAddressAsync have an object to read.
        CardAddress = new SavedCardAddress();
        AddUpdateButtonTitle = "Add Address";
    }

    /// <summary>
    /// Override Method - Query paramters
    /// </summary>
    /// <param name="query"></param>
    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Edit mode depends only on the key being present. The value is cast directly, so a value
        // of any other type throws InvalidCastException.
        if (query.ContainsKey("CardAddress"))
        {
            CardAddress = (SavedCardAddress)query["CardAddress"];
            _isUpdateAddress = true;
            IsDeleteButtonVisible = true;
            AddUpdateButtonTitle = "Update Address";
        }
    }

    /// <summary>
    /// Command of Add/Edit Button
    /// </summary>
    [RelayCommand]
    private async Task AddUpdateAddressAsync()
    {
        // The checks run in order: address, city, postcode. The first null or empty field shows
        // its alert and stops the command, so at most one alert appears. A field that holds only
        // spaces passes.
        if (string.IsNullOrEmpty(CardAddress.Address))
        {
            await _pageService.DisplayAlert("", "Please enter address", "OK", AlertType.Default);
            return;
        }
        if (string.IsNullOrEmpty(CardAddress.City))
        {
            await _pageService.DisplayAlert("", "Please enter city", "OK", AlertType.Default);
            return;
        }
        if (string.IsNullOrEmpty(CardAddress.PostCode))
        {
            await _pageService.DisplayAlert("", "Please enter postcode", "OK", AlertType.Default);
            return;
        }

        // When the flag is false, which is the default with no query value, a new address is added
        // rather than an existing one updated.
        if (_isUpdateAddress)
            await UpdatePresentedAddressAsync();
        else
            await AddPresentedAddressAsync();
    }

    /// <summary>
    /// Command of Delete Button
    /// </summary>
    [RelayCommand]
    private async Task DeleteAddressAsync()
    {
        if (await _pageService.DisplayAlert("", "Are you sure to delete the address?", "Yes", "No", AlertType.Caution))
        {
            await DeletePresentedAddressAsync();
        }
    }

    /// <summary>
    /// Method to add the new address in store
    /// </summary>
    /// <returns></returns>
    private async Task AddPresentedAddressAsync()
    {
        try
        {
            var savedCardAddresses = await _cardAddressStore.GetSavedCardAddressesAsync();
            // Every field is compared with ordinal, case-sensitive string equality, so "London"
            // and "london" count as different addresses and the new one is saved.
            var isExist = savedCardAddresses.FirstOrDefault(a => a.Address.Equals(CardAddress.Address) && a.City.Equals(CardAddress.City) && a.PostCode.Equals(CardAddress.PostCode));
            if (isExist != null)
            {
                await _pageService.DisplayAlert("", "This address is already saved.", "OK", AlertType.Default);
                return;
            }
            // The list is read again, and each stored address is unselected and saved one at a
            // time. After that, the address added below is the only selected one.
            var savedAddresses = await _cardAddressStore.GetSavedCardAddressesAsync();
            foreach (var address in savedAddresses)
            {
                address.IsSelected = false;
                await _cardAddressStore.UpdateSavedCardAddressAsync(address);
            }

            CardAddress.IsSelected = true;
            await _cardAddressStore.AddSavedCardAddressAsync(CardAddress);
            await _pageService.PopAsync();
        }
        catch (Exception ex)
        {
            // The exception is only logged. No alert is shown and PopAsync is skipped, so the user
            // stays on the page.
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Method to update the address
    /// </summary>
    /// <returns></returns>
    private async Task UpdatePresentedAddressAsync()
    {
        try
        {
            await _cardAddressStore.UpdateSavedCardAddressAsync(CardAddress);
            await _pageService.PopAsync();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Method to delete the address
    /// </summary>
    /// <returns></returns>
    private async Task DeletePresentedAddressAsync()
    {
        try
        {

            await _cardAddressStore.DeleteSavedCardAddressAsync(CardAddress);

            //Set other address default, if the address that is default has been deleted
            if (CardAddress.IsSelected)
            {
                var cardAddresses = await _cardAddressStore.GetSavedCardAddressesAsync();
                // The first address returned after the deletion becomes the new default. If none
                // remain, no address is selected.
                var address = cardAddresses.FirstOrDefault();
                if (address != null)
                {
                    address.IsSelected = true;
                    await _cardAddressStore.UpdateSavedCardAddressAsync(address);
                }
            }

            await _pageService.PopAsync();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
