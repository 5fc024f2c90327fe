/*
 * Models a dinner money deposit for a student, priced by an editable Amount and with no item id,
 * details or timer.
 */
using ParentApp.Core.Models.Environment;



namespace ParentApp.Core.Models.Store;

public class DinnerMoneyBasketItem : ShoppingBasketItem
{
	private decimal _amount;
	public decimal Amount
	{
		get => _amount;
		set
		{
			// An equal value returns early and raises no notifications. Otherwise the price, the
			// totals and Amount are announced in that order.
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

	public DinnerMoneyBasketItem(Student student, decimal amount) : base(student)
	{
		Amount = amount;
	}

	public override int ItemId => 0;
	public override decimal UnitPrice => Amount;
	public override string Title => $"Dinner money deposit for {Student.FullName}";
	public override string Details => "";
	public override bool ShouldDisplayQuantity => false;
	public override bool ShouldDisplayTimer => false;
	public override int ExpiryTimeInSeconds { get; }
}
