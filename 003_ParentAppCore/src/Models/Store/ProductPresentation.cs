using CommunityToolkit.Mvvm.ComponentModel;

namespace ParentApp.Core.Models.Store;

/// <summary>
/// A product in the store list with the picture shown for it, which is replaced once the photo
/// has loaded.
/// </summary>
public partial class ProductPresentation : ObservableObject
{
	[ObservableProperty]
	private QUALEDORProduct _qUALEDORProduct;

	[ObservableProperty]
	private ImageSource _productImage;
}
