/*
 * Represents a club or trip reservation in the basket, priced by the chosen payment option. The
 * constructor copies the club details, records when the item was created and labels deposits or
 * part payments. ExpiryTimeInSeconds then works out the remaining time from that stored moment
 * each time it is read.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;



namespace ParentApp.Core.Models.Store;

public class ClubTripBasketItem : ShoppingBasketItem
{
	private DateTime _createdAt { get; }
	public PaymentOptionSelection PaymentOptionSelection { get; }
	public override decimal UnitPrice => PaymentOptionSelection.UnitPrice;
	public int ReservationId { get; }
	public override int ItemId { get; }
	public int ClubId { get; }
	public QUALEDORClubInformationDTO ClubInfo { get; }
	public override string Title { get; }
	public override string Details { get; }
	public override bool ShouldDisplayQuantity => false;

	private int ExpiryTime;
	public override bool ShouldDisplayTimer => true;
	/// <summary>
	/// Subtracts the elapsed whole seconds, truncated by the cast, from the given allowance. With
	/// 600 and 45.7 seconds elapsed, it returns 555. The result is not clamped and goes below zero
	/// once the time has passed.
	/// </summary>
	public override int ExpiryTimeInSeconds => ExpiryTime - (int)(DateTime.Now - _createdAt).TotalSeconds;
	public override bool IsOfflinePaymentEnabled { get; }

	public ClubTripBasketItem(int clubId, QUALEDORClubInformationDTO clubInfo, string title, string description, PaymentOptionSelection paymentOptionSelection, Student student, int expiryTime, int reservationId) : base(student)
	{
		ItemId = clubInfo.AttachedProductID;
		IsOfflinePaymentEnabled = clubInfo.IsOfflinePaymentEnabled;
		Title = title;
		Details = description;
		PaymentOptionSelection = paymentOptionSelection;
		ReservationId = reservationId;
		_createdAt = DateTime.Now;
		ExpiryTime = expiryTime;
		ClubId = clubId;
		ClubInfo = clubInfo;

		// Deposit is tested first, so a selection flagged both ways gets the deposit label; if
		// neither flag is set, the label is left as it was.
		if (paymentOptionSelection.IsDeposit)
		{
			PaymentTypeText = " (Deposit)";
		}
		else if (paymentOptionSelection.IsPartPay)
		{
			PaymentTypeText = " (Part Payment)";
		}
	}
}
