using CommunityToolkit.Mvvm.ComponentModel;

namespace ParentApp.Core.Models.Store;

/// <summary>
/// One kind of payment offered at checkout, as listed in the payment methods sheet.
/// </summary>
public partial class PaymentMethodPresentation : ObservableObject
{
	public string Title { get; set; }
	public string Description { get; set; }
	public bool IsDescriptionVisible { get; set; }
	public PaymentMethodType PaymentMethod { get; set; }

	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(SelectionIcon))]
	private bool _isSelected;

	public ImageSource SelectionIcon => IsSelected ? "circle_checked.png" : "circle_unchecked.png";
}
