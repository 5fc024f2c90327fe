/*
 * Lets a parent pick one dinner menu for a single day, choose its optional items, and then save,
 * change or cancel that choice. Navigation query values supply the day, the projected balance and
 * the dinner money flags. InitializeAsync then sets the title, remembers any saved meal and
 * collapses every menu. The menu whose IsExpanded flag is set counts as the current choice:
 * tapping a menu expands it and collapses the others, and the save command reads that menu to
 * decide whether to save, delete, or first send the parent to a quick checkout top-up. A
 * successful save or delete pops the page and broadcasts MealSelectionChangedMessage so listeners
 * can reload the balance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Microsoft.Maui.Controls;
using ParentApp.Core.Constants;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Dinner;
using ParentApp.Core.Models.Dinner;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Environment;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.ViewModels.Dinner;

namespace ParentApp.Core.PageModels.Tabs.Modules.Dinner
{
    // Message to send to request a refresh of the students currently selected balance
    public class MealSelectionChangedMessage:ValueChangedMessage<bool>
    {
        public MealSelectionChangedMessage(bool value) : base(value)
        {
        }
    }

    public partial class DinnerMenuPageModel : PageModelBase
    {
        readonly IPageService _pageService;
        readonly IAppEnvironment _appEnvironment;
        readonly IBottomSheetService _bottomSheetService;
        readonly IDinnerDataServices _dinnerDataServices;
        readonly IUserDataServices _userDataServices;
        /// <summary>
        /// Balance passed in by the caller; SaveMealSelectionAsync compares it with the chosen
        /// menu's charge to decide whether a top-up is needed.
        /// </summary>
        private decimal _projectedBalance = 0;
        /// <summary>
        /// Set only in InitializeAsync when the day already has a saved menu; together with
        /// _savedMealName it decides the action title and whether saving deletes instead.
        /// </summary>
        private bool _hasSavedMenu = false;
        private string _savedMealName;
        

        DinnerSelectionDay _SelectionDay;
        public DinnerSelectionDay SelectionDay
        {
            get => _SelectionDay;
            set
            {
                if (Equals(_SelectionDay, value))
                    return;
                _SelectionDay = value;
                // Raised for the command property too, so bindings re-read SaveSelectionCommand
                // when the day changes, since CanSaveSelection reads SelectionDay.
                OnPropertyChanged(nameof(SaveSelectionCommand));
                OnPropertyChanged(nameof(SelectionDay));
            }
        }

        string _SelectedMealName;
        public string SelectedMealName
        {
            get => _SelectedMealName;
            set
            {
                if (string.Equals(_SelectedMealName, value, StringComparison.Ordinal))
                    return;
                _SelectedMealName = value;
                OnPropertyChanged(nameof(SelectedMealName));
            }
        }

        string _ActionTitle;
        public string ActionTitle
        {
            get => _ActionTitle;
            set
            {
                if (string.Equals(_ActionTitle, value, StringComparison.Ordinal))
                    return;
                _ActionTitle = value;
                OnPropertyChanged(nameof(ActionTitle));
            }
        }

        decimal _DinnerMoneyAmount;
        public decimal DinnerMoneyAmount
        {
            get => _DinnerMoneyAmount;
            set
            {
                if (Equals(_DinnerMoneyAmount, value))
                    return;
                _DinnerMoneyAmount = value;
                OnPropertyChanged(nameof(DinnerMoneyAmount));
            }
        }

        bool _IsDinnerMoneyEnabled;
        public bool IsDinnerMoneyEnabled
        {
            get => _IsDinnerMoneyEnabled;
            set
            {
                if (_IsDinnerMoneyEnabled == value)
                    return;
                _IsDinnerMoneyEnabled = value;
                OnPropertyChanged(nameof(IsDinnerMoneyEnabled));
            }
        }

        bool _IsDinnerMoneyVisible;
        public bool IsDinnerMoneyVisible
        {
            get => _IsDinnerMoneyVisible;
            set
            {
                if (_IsDinnerMoneyVisible == value)
                    return;
                _IsDinnerMoneyVisible = value;
                OnPropertyChanged(nameof(IsDinnerMoneyVisible));
            }
        }

        string _NavigationTitle;
        public string NavigationTitle
        {
            get => _NavigationTitle;
            set { 
                if (string.Equals(_NavigationTitle, value, StringComparison.Ordinal))
                    return;
                _NavigationTitle = value;
                OnPropertyChanged(nameof(NavigationTitle));
            }
        }

        public DinnerMenuPageModel(IPageService pageService, IAppEnvironment appEnvironment, IBottomSheetService bottomSheetService, IDinnerDataServices dinnerDataServices,
            IUserDataServices userDataServices)
        {
            _pageService = pageService;
            _bottomSheetService = bottomSheetService;
            _dinnerDataServices = dinnerDataServices;
            _userDataServices = userDataServices;
            _appEnvironment = appEnvironment;
        }

        /// <summary>
        /// Set when the page is re-entered from checkout; nothing shown here clears it again.
        /// </summary>
        bool isQuickCheckoutResult = false;

        /// <summary>
        /// When dinnerSelectionDay is present, the other four keys must be present too and hold
        /// exactly these types; a missing key or, say, a boxed double for projectedBalance makes
        /// the cast or lookup throw. The early return means QuickCheckoutResult is ignored in the
        /// same query.
        /// </summary>
        public override void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.ContainsKey("dinnerSelectionDay"))
            {
                SelectionDay = (DinnerSelectionDay)query["dinnerSelectionDay"];
                _projectedBalance = (decimal)query["projectedBalance"];    
                DinnerMoneyAmount = (decimal)query["dinnerMoneyAmount"];
                IsDinnerMoneyEnabled = (bool)query["IsDinnerMoneyEnabled"];
                IsDinnerMoneyVisible = (bool)query["IsDinnerMoneyVisible"];                
                return;
            }

            // Only the presence of the key matters; its value is never read.
            if (query.ContainsKey("QuickCheckoutResult"))
            {
                isQuickCheckoutResult = true;
            }
        }

        public override async Task InitializeAsync()
        {
            try
            {
                if (SelectionDay != null)
                {
                    // The "dd MMMM" format gives a title such as "05 March", with the month name
                    // from the current culture.
                    NavigationTitle = SelectionDay.SelectionDateTime.ToString("dd MMMM");
                }

                // The return from checkout skips the set-up below, so the menu that was expanded
                // before checkout stays expanded and is the one QuickTopUpCompleteAsync saves.
                if (isQuickCheckoutResult)
                {
                    await IsBusyFor(async () =>
                    {
                        await QuickTopUpCompleteAsync();
                    });

                }
                else
                {

                    // IsInitialized comes from the base class; once it is true, returning to the
                    // page keeps the current expansion and titles instead of resetting them.
                    if (!IsInitialized)
                    {
                        // New menu
                        ActionTitle = "Submit";

                        if (SelectionDay.SelectedDinnerMenu != null)
                        {
                            SelectedMealName = SelectionDay.SelectedDinnerMenu.Name;
                            _savedMealName = SelectedMealName;
                            _hasSavedMenu = true;
                        }
                        else
                        {
                            // "N/A" is the placeholder name when nothing is saved; MenuTappedAsync
                            // falls back to the same value.
                            SelectedMealName = "N/A";
                            _hasSavedMenu = false;
                        }

                        // With every menu collapsed, nothing counts as chosen, so CanSaveSelection
                        // is false until the parent taps a menu.
                        foreach (var dm in SelectionDay.Menus)
                        {
                            dm.IsExpanded = false;
                        }

                        SaveSelectionCommand.NotifyCanExecuteChanged();

                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, leaving whatever state was set before the
                // failure.
                LogException(ex);
            }
        }

        [RelayCommand]
        async Task MenuTappedAsync(DinnerMenu dinnerMenu)
        {
            foreach (var menu in SelectionDay.Menus)
            {
                // The match is by name with an ordinal comparison, not by reference, so any menu
                // sharing the tapped name is expanded too.
                menu.IsExpanded = menu.Name.Equals(dinnerMenu.Name);                    
            }

            // This runs after the expansion above because MenuItemTappedAsync looks up the
            // expanded menu. Going through the command gives each empty group its first item with
            // the same IsSelected handling as a real tap.
            if (dinnerMenu.OptionalMenuItemGroups != null && dinnerMenu.IsExpanded)
            {
                // Make sure a selected item if available
                foreach (var group in dinnerMenu.OptionalMenuItemGroups)
                {
                    if (group.SelectedDinnerMenuItem == null)
                    {
                        var item = group.MenuItems.FirstOrDefault();
                        if (item != null) //Item can be null if there are no items in optional group
                            await MenuItemTappedCommand.ExecuteAsync(item);                         
                    }
                }                 
            }

            
            ActionTitle = "Submit";

            if (dinnerMenu.IsExpanded)
            {
                if (_hasSavedMenu)
                {
                    // For example, if "Pasta" is saved, tapping "Pasta" shows "Cancel Selection"
                    // (saving then deletes it), and tapping "Curry" shows "Change Meal".
                    ActionTitle = dinnerMenu.Name.Equals(_savedMealName) ? "Cancel Selection" : "Change Meal";
                }

                SelectedMealName = dinnerMenu.Name;
            }
            else
            {
                // Reached only when the tapped menu did not end up expanded; the label then
                // reverts to the saved meal or the placeholder.
                SelectedMealName = _hasSavedMenu ? _savedMealName : "N/A";
            }

            // Expansion changed, so CanSaveSelection must be evaluated again.
            SaveSelectionCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Uses the menu still expanded from before checkout. If none is expanded, nothing is saved
        /// and the page stays open.
        /// </summary>
        private async Task QuickTopUpCompleteAsync()
        {   
            // Save the item selected quick Checkout result
            var selectedMenu = SelectionDay.Menus.FirstOrDefault(m => m.IsExpanded);
            if (selectedMenu != null)
            {
                // Passes the same -1 argument as SaveMealSelectionAsync.
                await _dinnerDataServices.SaveDinnerMenuSelectionAsync(selectedMenu, -1);
                // Pop
                await _pageService.PopAsync();
                
                // Send Message to dinner page
                WeakReferenceMessenger.Default.Send(new MealSelectionChangedMessage(true));            
            }
        }

        [RelayCommand(CanExecute = nameof(CanSaveSelection))]
        async Task SaveSelectionAsync()
        {
            // Deletion happens only when a saved meal exists and the expanded menu has the same
            // name; any other case saves.
            if (_hasSavedMenu)
            {
                // If the saved menu is the same as selected, then delete
                var selectedMenu = SelectionDay.Menus.FirstOrDefault(m => m.IsExpanded);

                // selectedMenu is non-null here because the command can run only while
                // CanSaveSelection finds an expanded menu.
                if (selectedMenu.Name.Equals(_savedMealName))
                    await DeleteSelectionAsync();
                else
                    await SaveMealSelectionAsync();
            }
            else
                await SaveMealSelectionAsync();
        }

        /// <summary>
        /// True whenever at least one menu is expanded.
        /// </summary>
        bool CanSaveSelection()
        {
            var selectedMenu = SelectionDay.Menus.FirstOrDefault(m => m.IsExpanded);
            return selectedMenu != null;
        }

        private async Task SaveMealSelectionAsync()
        {
            var selectedMenu = SelectionDay.Menus.FirstOrDefault(m => m.IsExpanded);

            if (selectedMenu != null)
            {
                if (selectedMenu.OptionalMenuItemGroups != null)
                foreach (var optionalMenuItemGroup in selectedMenu.OptionalMenuItemGroups)
                {
                    // A SelectedMenuItemId of 0 means the group has no choice. Because
                    // MenuTappedAsync pre-selects the first item, this mainly catches groups with
                    // no items. Nothing is saved.
                    if (optionalMenuItemGroup.SelectedMenuItemId == 0)
                    {
                        await _pageService.DisplayAlert("", "You should select optional menu items.");
                        return;
                    }
                }

                decimal updatedProjectedBalance = _projectedBalance;

                // Adds back the charge of the menu already marked IsSelected, since replacing it
                // frees that amount. For example, a projected balance of 1.50 with a 2.00 existing
                // choice gives 3.50 available.
                var alteredMenu = SelectionDay.Menus.FirstOrDefault(m => m.IsSelected);

                if (alteredMenu != null)
                {
                    updatedProjectedBalance = _projectedBalance + alteredMenu.Charge;
                }

                bool shouldRequireTopUp = false;

                // A top-up is demanded only when the school disallows negative balances, the
                // available amount is below a non-zero charge, and the menu is not FSM eligible.
                if (_appEnvironment.SchoolConfiguration.QUALEDORDinnerMoneyModule_NegativeBalanceIsNotAllowed &&
                    updatedProjectedBalance < selectedMenu.Charge && selectedMenu.Charge != 0 && !selectedMenu.IsFSMEligible)
                {
                    shouldRequireTopUp = true;

                    if (shouldRequireTopUp)
                    {
                        // Ask user to top up first 
                        string topupMessage = $"You have run out of available funds for more dinner choices. Please use the top up option below to add more funds to continue selecting meals.";

                        // A true result means "Top Up" was chosen. Cancel leaves the page as it
                        // is, with nothing saved, because shouldRequireTopUp is already true.
                        if (await _pageService.DisplayAlert("", topupMessage, "Top Up", "Cancel"))
                        {
                            decimal topupAmount = 0;

                            // Both branches equal the charge minus the balance. For example, with
                            // a charge of 2.30, a balance of 0.75 gives 1.55, and a balance of
                            // -1.20 gives 3.50.
                            if (updatedProjectedBalance >= 0)
                            {
                                topupAmount = (selectedMenu.Charge - updatedProjectedBalance);
                            }
                            else
                            {
                                topupAmount = selectedMenu.Charge + Math.Abs(updatedProjectedBalance);
                            }

                            // Use Minimum Amount if applicable
                            if (_appEnvironment.SchoolConfiguration.QUALEDORApplyMinimumDinnerDeposit
                                && (topupAmount < _appEnvironment.SchoolConfiguration.QUALEDORMinimumDinnerDepositAmount))
                            {
                                // For example, a 1.55 shortfall becomes 5.00 when the configured
                                // minimum deposit is 5.00.
                                topupAmount = _appEnvironment.SchoolConfiguration.QUALEDORMinimumDinnerDepositAmount;
                            }

                            // Applied after the school minimum, so the amount is never below 1
                            // whatever the configuration.
                            if (topupAmount < 1)
                            {
                                // Minimum deposit of 1
                                topupAmount = 1;
                            }

                            // Quick Checkout ...
                            _pageService.QuickCheckOut = QuickCheckOut.DinnerMenu;
                            // The basket holds only the dinner money top-up for the currently
                            // selected student. It goes to checkout under the QuickCheckOutBasket
                            // key, and on return the QuickCheckoutResult query makes
                            // InitializeAsync save the still-expanded menu.
                            var selectedStudent = _appEnvironment.SelectedUser.SelectedStudent;

                            var basket = new ShoppingBasket();
                            basket.AddDinnerMoney(topupAmount, selectedStudent);

                            Dictionary<string, object> navigationParameter = new()
                            {
                                { "QuickCheckOutBasket", basket}
                            };

                            await _pageService.NavigateToAsync(BRANELORNavigationRoute.Checkout, navigationParameter);
                        }
                    }
                }

                // Skipped whenever a top-up was required, whether or not the parent went to
                // checkout.
                if (!shouldRequireTopUp)
                {
                    await _dinnerDataServices.SaveDinnerMenuSelectionAsync(selectedMenu, -1);
                    await _pageService.PopAsync();
                    WeakReferenceMessenger.Default.Send(new MealSelectionChangedMessage(true));
                }
            }
        }

        async Task DeleteSelectionAsync()
        {
            // Without a positive RegisterId nothing is deleted, and the page stays open without
            // any message.
            if (SelectionDay.RegisterId > 0)
            {
                _pageService.DisplayProgressHUD("");

                // The finally block dismisses the progress HUD even if the delete throws. The
                // exception still propagates, so the pop and the message are skipped.
                try
                {
                    await _dinnerDataServices.DeleteStudentMealSelectionAsync(SelectionDay.RegisterId);
                }
                finally
                {
                    _pageService.DismissProgressHUD();
                }

                await _pageService.PopAsync();

                // Reload balance on modifications to meal list
                WeakReferenceMessenger.Default.Send(new MealSelectionChangedMessage(true));
            }
        }

        /// <summary>
        /// Finds the group of the expanded menu that contains an item with the same MenuItemId,
        /// records it as that group's choice, and marks only that item selected within the group.
        /// Other groups are untouched, and the call does nothing if no menu is expanded.
        /// </summary>
        [RelayCommand]
        async Task MenuItemTappedAsync(DinnerMenuItem dinnerMenuItem)
        {
            var selectedMenu = SelectionDay.Menus.FirstOrDefault(m => m.IsExpanded);

            if (selectedMenu == null)
                return;

            var menuItemsGroup = selectedMenu.OptionalMenuItemGroups.FirstOrDefault(g => g.MenuItems.FirstOrDefault(i => i.MenuItemId == dinnerMenuItem.MenuItemId) != null);

            menuItemsGroup.SelectedMenuItemId = dinnerMenuItem.MenuItemId;
            menuItemsGroup.SelectedDinnerMenuItem = dinnerMenuItem;

            foreach (var menuItem in menuItemsGroup.MenuItems)
            {
                menuItem.IsSelected = menuItem.MenuItemId == dinnerMenuItem.MenuItemId;
            }
        }

        [RelayCommand]
        async Task MenuItemDisplayInfoAsync(DinnerMenuItem dinnerMenuItem)
        {
            // Shows the item's details in a bottom sheet. The image string is expected to be
            // base64, optionally with the jpg data-URI prefix, which is stripped. Any other prefix
            // is left in place, and FromBase64String then throws a FormatException. The stream
            // factory builds a fresh MemoryStream over the same bytes on every call, so the image
            // can be reloaded.
            await _bottomSheetService.ShowBottomSheetAsync<FoodDetailsViewModel>(async (FoodDetailsViewModel vm) =>
            {
                vm.DinnerMenuItem = dinnerMenuItem;

                if (!string.IsNullOrEmpty(dinnerMenuItem.Image))
                {
                    byte[] Base64Stream = Convert.FromBase64String(dinnerMenuItem.Image.Replace("data:image/jpg;base64,", ""));
                    vm.FoodImageSource = ImageSource.FromStream(() => new MemoryStream(Base64Stream));
                }

            });
        }
    }
}
