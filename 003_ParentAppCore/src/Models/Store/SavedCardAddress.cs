using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;

namespace ParentApp.Core.Models.Store;

/// <summary>
/// A billing address kept on the phone for card payments; the selected one is sent with the
/// payment.
/// </summary>
public partial class SavedCardAddress : ObservableObject
{
	public Guid Id { get; set; }

	[ObservableProperty]
	private string? _address;

	[ObservableProperty]
	private string? _city;

	[ObservableProperty]
	private string? _postCode;

	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(IsSelectedImage))]
	private bool _isSelected;

	[JsonIgnore]
	public ImageSource IsSelectedImage => IsSelected ? "circle_checked.png" : "circle_unchecked.png";
}
