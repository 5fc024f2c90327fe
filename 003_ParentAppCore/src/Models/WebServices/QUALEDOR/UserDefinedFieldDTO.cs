/*
 * Holds one user-defined field for UI binding: its title, value, type, flags and lookup options,
 * plus the single and multiple selections made from those options.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ParentApp.Core.Models.WebServices.QUALEDOR;

public partial class UserDefinedFieldDTO : INotifyPropertyChanged
{
    public string Title { get; set; }
    public string Value { get; set; }
    public int UdfInstanceId { get; set; }
    public int FieldType { get; set; }
    public string FieldTypeName { get; set; }
    public bool HasError { get; set; }
    public ICollection<LookupDataDTO> LookupData { get; set; }
    /// <summary>
    /// Starts as an empty collection, not null, so bound controls can add selections at once.
    /// </summary>
    public ObservableCollection<object> SelectedItems { get; set; } = new ObservableCollection<object>();
    public object SelectedItem { get; set; }
    public bool Editable { get; set; }
    public bool Required { get; set; }

    public event PropertyChangedEventHandler PropertyChanged;
}
