using CommunityToolkit.Mvvm.ComponentModel;

namespace ParentApp.Core.Models.Dinner;

/// <summary>
/// One dish of a meal. Image is the picture as base64 text, or null.
/// </summary>
public class DinnerMenuItem : ObservableObject
{
    public int MenuItemId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string NutritionalInformation { get; set; }
    public string? Image { get; set; }

    private bool _isSelected;
    public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
}
