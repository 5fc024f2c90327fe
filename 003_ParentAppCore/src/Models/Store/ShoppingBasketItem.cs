using System.ComponentModel;
using System.Runtime.CompilerServices;
using ParentApp.Core.Models.Environment;

namespace ParentApp.Core.Models.Store;

/// <summary>
/// One line of the shopping basket, for one student. The kinds of line (product, club or trip,
/// instalment, dinner money, wraparound care balance) say what they hold and how they are priced.
/// </summary>
public abstract class ShoppingBasketItem : INotifyPropertyChanged
{
	protected ShoppingBasketItem(Student student)
	{
		Student = student;
	}

	public Student Student { get; }

	public abstract int ItemId { get; }
	public abstract decimal UnitPrice { get; }
	public abstract string Title { get; }
	public abstract string Details { get; }
	public abstract bool ShouldDisplayQuantity { get; }
	public abstract bool ShouldDisplayTimer { get; }
	public abstract int ExpiryTimeInSeconds { get; }
	public abstract bool IsOfflinePaymentEnabled { get; }

	private int _quantity = 1;
	public int Quantity
	{
		get => _quantity;
		set
		{
			if (_quantity == value)
			{
				return;
			}

			_quantity = value;
			OnPropertyChanged();
			OnPropertyChanged(nameof(UnitTotal));
			OnPropertyChanged(nameof(UnitTotalFormatted));
		}
	}

	/// <summary>
	/// The line total: the unit price times the quantity.
	/// </summary>
	public decimal UnitTotal => UnitPrice * Quantity;

	public string UnitTotalFormatted => $"£{UnitTotal:F2}";

	private string _paymentTypeText = "";
	public string PaymentTypeText
	{
		get => _paymentTypeText;
		protected set
		{
			_paymentTypeText = value;
			OnPropertyChanged();
		}
	}

	private ImageSource _basketItemImageData;
	public ImageSource BasketItemImageData
	{
		get => _basketItemImageData;
		set
		{
			if (Equals(_basketItemImageData, value))
			{
				return;
			}

			_basketItemImageData = value;
			OnPropertyChanged();
		}
	}

	/// <summary>
	/// Tells the bound views that the remaining reservation time has moved on.
	/// </summary>
	public void RefreshTimer()
	{
		OnPropertyChanged(nameof(ExpiryTimeInSeconds));
	}

	public event PropertyChangedEventHandler PropertyChanged;

	protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
	{
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}
