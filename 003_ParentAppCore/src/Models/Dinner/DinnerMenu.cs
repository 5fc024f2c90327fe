using CommunityToolkit.Mvvm.ComponentModel;

namespace ParentApp.Core.Models.Dinner;

/// <summary>
/// A meal offered on one day: the items that come with it, and groups of optional items the parent
/// chooses one from. IsSelected marks the meal already booked; IsExpanded the one open on screen.
/// </summary>
public class DinnerMenu : ObservableObject
{
    public string Name { get; set; }
    public int MealTypeID { get; set; }
    public DateTime MenuDate { get; set; }
    public bool IsFSMEligible { get; set; }
    public decimal Charge { get; set; }
    public ICollection<DinnerMenuItem> SetMenuItems { get; set; }
    public ICollection<OptionalMenuItemGroup> OptionalMenuItemGroups { get; set; }

    private bool _isExpanded;
    public bool IsExpanded { get => _isExpanded; set => SetProperty(ref _isExpanded, value); }

    private bool _isSelected;
    public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
}
