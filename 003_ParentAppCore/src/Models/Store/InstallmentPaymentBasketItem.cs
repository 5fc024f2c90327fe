/*
 * Puts one outstanding installment item into the basket, taking the title from the installment and
 * the details from its item.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;



namespace ParentApp.Core.Models.Store;

public class InstallmentPaymentBasketItem : ShoppingBasketItem
{
	public OutstandingInstallment Installment { get; }
	public OutstandingInstallmentItem InstallmentItem { get; }
	public decimal PartPayAmount { get; }
	public override bool IsOfflinePaymentEnabled => false;

	public InstallmentPaymentBasketItem(Student student, OutstandingInstallment installment, OutstandingInstallmentItem outstandingInstallmentItem, decimal partPayAmount) : base(student)
	{
		Installment = installment;
		InstallmentItem = outstandingInstallmentItem;
		PartPayAmount = partPayAmount;

		// Checks the same flag that UnitPrice checks, so the part-payment label and the part-pay
		// price always go together.
		if (outstandingInstallmentItem.IsPartPay)
		{
			PaymentTypeText = " (Part Payment)";
		}
	}

	public override int ItemId => InstallmentItem.ProductID;
	public override decimal UnitPrice
	{
		get
		{
			// A part payment charges the supplied PartPayAmount instead of the item's full Amount.
			// With Amount 120 and PartPayAmount 40 the price is 40; otherwise the 40 is ignored.
			if (InstallmentItem.IsPartPay)
			{
				return PartPayAmount;
			}
			return InstallmentItem.Amount;
		}
	}

	public override string Title => Installment.ItemName;
	public override string Details => InstallmentItem.InstalmentName;
	public override bool ShouldDisplayQuantity => false;
	public override bool ShouldDisplayTimer => false;
	public override int ExpiryTimeInSeconds { get; }
}
