/*
 * Holds a dinner menu item and its image for a details view. The toolkit generates
 * change-notifying public properties from both fields.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ParentApp.Core.Models.Dinner;

namespace ParentApp.Core.ViewModels.Dinner
{
    public partial class FoodDetailsViewModel : ObservableObject
    {
        [ObservableProperty]
        private DinnerMenuItem? _dinnerMenuItem;

        [ObservableProperty]
        private ImageSource? _foodImageSource;

    }
}
