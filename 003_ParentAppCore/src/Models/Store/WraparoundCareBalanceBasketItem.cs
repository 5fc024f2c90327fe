/*
 * Models a payment towards a wraparound care outstanding balance, identified and titled by the
 * balance's club, with an editable amount as its price.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;



namespace ParentApp.Core.Models.Store;

public class WraparoundCareBalanceBasketItem : ShoppingBasketItem
{
	public OutstandingBalanceDTO OutstandingBalance { get; }

	private decimal _amount;
	public decimal Amount
	{
		get => _amount;
		set
		{
			// An unchanged amount returns early. A new one notifies UnitPrice, UnitTotal,
			// UnitTotalFormatted and Amount, since UnitPrice reads Amount directly.
			if (Equals(_amount, value))
			{
				return;
			}
			_amount = value;
			OnPropertyChanged(nameof(UnitPrice));
			OnPropertyChanged(nameof(UnitTotal));
			OnPropertyChanged(nameof(UnitTotalFormatted));
			OnPropertyChanged(nameof(Amount));
		}
	}

	public override bool IsOfflinePaymentEnabled => false;

	public WraparoundCareBalanceBasketItem(Student student, OutstandingBalanceDTO outstandingBalanceDTO, decimal amount) : base(student)
	{
		OutstandingBalance = outstandingBalanceDTO;
		Amount = amount;
	}

	public override int ItemId => OutstandingBalance.ClubID;
	public override decimal UnitPrice => Amount;
	public override string Title => OutstandingBalance.ClubName;
	public override string Details => "";
	public override bool ShouldDisplayQuantity => false;
	public override bool ShouldDisplayTimer => false;
	/// <summary>
	/// It is never assigned, so it stays 0, and no timer is shown for this item.
	/// </summary>
	public override int ExpiryTimeInSeconds { get; }
}
