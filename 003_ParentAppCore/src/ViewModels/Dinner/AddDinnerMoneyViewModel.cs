/*
 * Backs a screen where a parent types a dinner money deposit and adds it to the shopping basket.
 * The constructor reads the school's minimum deposit to build a caption and to decide whether that
 * caption is shown. As the text changes, AmountChanged trims EnteredAmount to one decimal point
 * and at most two decimal places. AddToBasketAsync then parses the amount and shows an alert and
 * stops if it is empty, not positive or below the minimum. Otherwise it adds the amount for the
 * selected student and raises DinnerMoneyAdded so listeners can react.
 */
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AppFramework.Core.Models.Controls;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Extensions;

namespace ParentApp.Core.ViewModels.Dinner;

public partial class AddDinnerMoneyViewModel : ObservableObject
{
    private readonly IPageService _pageService;
    private readonly IAppEnvironment _appEnvironment;
    private decimal currentAmount;
    private string? enteredAmount;
    private string? minimumAmountCaption;
    private bool minimumAmountEnabled;

    public delegate void DinnerMoneyAddedHandler(object sender, EventArgs e);

    public AddDinnerMoneyViewModel(IPageService pageService, IAppEnvironment appEnvironment)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;

        MinimumAmountCaption = $"Minimum amount £{_appEnvironment.SchoolConfiguration.QUALEDORMinimumDinnerDepositAmount}";
        // A minimum of zero or less turns the caption off. The minimum check in AddToBasketAsync
        // still runs, but any positive amount passes it.
        MinimumAmountEnabled = _appEnvironment.SchoolConfiguration.QUALEDORMinimumDinnerDepositAmount > 0;
    }

    public decimal CurrentAmount
    {
        get => currentAmount;
        set
        {
            if (value == currentAmount) return;
            currentAmount = value;
            OnPropertyChanged(nameof(CurrentAmount));
        }
    }
    
    public string? EnteredAmount
    {
        get => enteredAmount;
        set
        {
            if(string.Equals(value, enteredAmount, StringComparison.Ordinal)) return;
            enteredAmount = value;
            OnPropertyChanged(nameof(AmountChangedCommand));
            OnPropertyChanged(nameof(EnteredAmount));
        }
    }

    public string? MinimumAmountCaption
    {
        get => minimumAmountCaption;
        set
        {
            if (string.Equals(value, minimumAmountCaption, StringComparison.Ordinal)) return;
            minimumAmountCaption = value;
            OnPropertyChanged(nameof(MinimumAmountCaption));
        }
    }

    public bool MinimumAmountEnabled
    {
        get => minimumAmountEnabled;
        set
        {
            if (minimumAmountEnabled == value) return;
            minimumAmountEnabled = value;
            OnPropertyChanged(nameof(MinimumAmountEnabled));
        }
    }

    /// <summary>
    /// Raised only from AddToBasketAsync, after the amount has been placed in the basket.
    /// </summary>
    public event DinnerMoneyAddedHandler? DinnerMoneyAdded;

    /// <summary>
    /// Raise DinnerMoneyAdded event
    /// </summary>
    protected virtual void OnDinnerMoneyAdded()
    {
        DinnerMoneyAdded?.Invoke(this, EventArgs.Empty);
    }

    [RelayCommand]
    private void AmountChanged(Microsoft.Maui.Controls.TextChangedEventArgs args)
    {
        // Cleared input is left as it is, and nothing below runs on an empty value.
        if (string.IsNullOrEmpty(args.NewTextValue))
            return;

        // A second point is refused. If the old text already had one and the new text ends in '.',
        // the last character of EnteredAmount is dropped, so "12.5" followed by "." goes back to
        // "12.5".
        if (args.NewTextValue.Last().Equals('.') && args.OldTextValue != null && args.OldTextValue.Contains("."))
            EnteredAmount = EnteredAmount!.Remove(EnteredAmount.Length - 1, 1);

        // Digits after the point or comma are cut to two places, not rounded: "12.345" becomes "12.34".
        var separator = EnteredAmount!.Contains('.') ? "." : ",";
        // With no separator at all, Split returns one part and the value is left unchanged.
        var strArray = EnteredAmount!.Split(separator);
        if (strArray.Length > 1)
            if (strArray[1].Length > 2)
            {
                EnteredAmount = strArray[0] + separator + strArray[1].Substring(0, 2);
            }
    }

    [RelayCommand]
    private async Task AddToBasketAsync()
    {
        if (string.IsNullOrEmpty(EnteredAmount))
        {
            await _pageService.DisplayAlert("", "Please enter amount.", AppResources.Ok_Option);
            return;
        }

        // Commas are turned into points, so both "1,50" and "1.50" parse as 1.50 under the
        // invariant culture. The TryParse result is not checked: on text such as "abc" it leaves
        // result at 0, which the next check rejects.
        decimal.TryParse(EnteredAmount.Replace(",", "."), CultureInfo.InvariantCulture, out var result);
        if (result <= 0)
        {
            await _pageService.DisplayAlert("", "Please enter the valid amount", AppResources.Ok_Option);
            return;
        }

        if (result < _appEnvironment.SchoolConfiguration.QUALEDORMinimumDinnerDepositAmount)
        {
            var message =
                $"You have entered £{EnteredAmount:F2}. The minimum deposit amount is £{_appEnvironment.SchoolConfiguration.QUALEDORMinimumDinnerDepositAmount}. Please enter an amount of £{_appEnvironment.SchoolConfiguration.QUALEDORMinimumDinnerDepositAmount} or higher.";
            await _pageService.DisplayAlert("", message, AppResources.Ok_Option);
            return;
        }
        var selectedStudent = _appEnvironment.SelectedUser.SelectedStudent;
        // The basket is updated and the event raised only after all three checks above have
        // passed.
        _appEnvironment.ShoppingBasket.AddDinnerMoney(result, selectedStudent);
        OnDinnerMoneyAdded();
    }
}
