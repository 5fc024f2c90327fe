/*
 * Bindable record of one club's outstanding balance: identifier, name, session count, total cost,
 * payment received and amount outstanding. Every setter skips equal values and otherwise stores
 * the value and raises PropertyChanged with that property's name. TotalOutstanding is set on its
 * own, and nothing here computes it from TotalCost and PaymentReceived, so callers must keep the
 * three consistent.
 */
using System;
using System.ComponentModel;
namespace ParentApp.Core.Models.WebServices.QUALEDOR.Payments;
public class OutstandingBalanceDTO : INotifyPropertyChanged
{
    #region Properties
    private int clubId;
    public int ClubID
    {
        get
        {
            return clubId;
        }
        set
        {
            if (clubId == value)
            {
                return;
            }
            clubId = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(ClubID)));
        }
    }
    private string clubName;
    public string ClubName
    {
        get
        {
            return clubName;
        }
        set
        {
            // Ordinal comparison is case-sensitive, so changing "Chess" to "chess" counts as a
            // change and raises the event, while null over null does not.
            if (string.Equals(clubName, value, StringComparison.Ordinal))
            {
                return;
            }
            clubName = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(ClubName)));
        }
    }
    private int numberOfSessions;
    public int NumberOfSessions
    {
        get
        {
            return numberOfSessions;
        }
        set
        {
            if (numberOfSessions == value)
            {
                return;
            }
            numberOfSessions = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(NumberOfSessions)));
        }
    }
    private decimal totalCost;
    public decimal TotalCost
    {
        get
        {
            return totalCost;
        }
        set
        {
            // decimal.Equals compares numeric value and ignores scale, so setting 10.00m over
            // 10.0m returns early and keeps the stored 10.0m, which can change how the amount is
            // formatted.
            if (decimal.Equals(totalCost, value))
            {
                return;
            }
            totalCost = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(TotalCost)));
        }
    }
    private decimal paymentReceived;
    public decimal PaymentReceived
    {
        get
        {
            return paymentReceived;
        }
        set
        {
            if (decimal.Equals(paymentReceived, value))
            {
                return;
            }
            paymentReceived = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(PaymentReceived)));
        }
    }
    private decimal totalOutstanding;
    public decimal TotalOutstanding
    {
        get
        {
            return totalOutstanding;
        }
        set
        {
            if (decimal.Equals(totalOutstanding, value))
            {
                return;
            }
            // Not checked against the other amounts: with TotalCost 50 and PaymentReceived 20, any
            // value, not only 30, is accepted.
            totalOutstanding = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(TotalOutstanding)));
        }
    }
    #endregion
    #region Public Methods
    public event PropertyChangedEventHandler PropertyChanged;
    public OutstandingBalanceDTO() { }
    #endregion
    #region Protected Methods
    protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
    {
        // Raised only after the field is updated, so a handler sees the new amount; with no
        // subscribers nothing is invoked.
        PropertyChanged?.Invoke(this, eventArgs);
    }
    #endregion
}
