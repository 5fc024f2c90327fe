using System.ComponentModel;
using PropertyChanged;

namespace ParentApp.Core.Models.WebServices.QUALEDOR;

public partial class ParentalConsentDTO
{
    public int StudentID { get; set; }
    public string Title { get; set; }
    public string Statement { get; set; }
    /// <summary>
    /// StatusMessage has no setter, so these attributes make the woven setter announce it too;
    /// without them the bound status text stays stale.
    /// </summary>
    [AlsoNotifyFor(nameof(StatusMessage))]
    public bool IsGranted { get; set; }
    [AlsoNotifyFor(nameof(StatusMessage))]
    public bool IsRevoked { get; set; }
    public int ParentalConsentTypeID { get; set; }
    public string StatusMessage
    {
        get { return IsGranted ? "Yes, I give consent" : "No, I don't give consent"; }
    }
    /// <summary>
    /// Sometimes due to two-way UI binding, we need to agree between UI and ViewModel if the values in Checkbox
    /// is correct or not
    /// </summary>
    public bool ShouldAllowChange { get; set; }
}

public partial class ParentalConsentDTO : INotifyPropertyChanged
{
    /// <summary>
    /// Raised by setters that PropertyChanged.Fody weaves in.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
}
