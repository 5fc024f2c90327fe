/*
 * Bottom sheet code-behind: when the segmented control changes, the view model updates its state,
 * then the amount input's keyboard is shown or hidden to match.
 */
using AppFramework.Controls.BottomSheet;
using AppFramework.Controls.WelnelorInput;
using AppFramework.Controls.WelnelorSegmentedButton;
using AppFramework.Core.Constants;
using AppFramework.HandlerMappers;
using ParentApp.Core.ViewModels.Store;

namespace ParentApp.Views.Store;

public partial class AddBasketView : WelnelorBottomSheet
{
    public AddBasketView()
    {
        InitializeComponent();
        
        EntryHandlerMapper.Init(true);
    }

    private async void WelnelorSegmentedTwin_OnSelectedIndexChanged(object? sender, EventArgs e)
    {
        // Nothing happens unless the binding context is an AddBasketViewModel.
        if (BindingContext is AddBasketViewModel viewModel)
        {
            // Runs first so ShouldDisplayEnterAmountView reflects the new selection when read
            // below.
            viewModel.SegmentedSelectedIndexChangedCommand.Execute(null);

            if (viewModel.ShouldDisplayEnterAmountView)
            {
                await TextInputAmount.ShowKeyboardAsync();
            }
            else
            {
                await TextInputAmount.HideKeyboardAsync();
            }
        }
    }
}
