using System.Collections;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace AppFramework.Controls.ListSelection;

/// <summary>
/// The state of one selection sheet (ListSelectionView). Result completes with the list's
/// SelectionConfirmedArgs on Done, or its SelectionCancelledArgs on Back. A single-selection list
/// that is not editable has no Done: tapping an item confirms it.
/// </summary>
public partial class ListSelectionViewModel : ObservableObject
{
    private readonly TaskCompletionSource<EventArgs> _result = new();
    private object _selectedItem;

    public IEnumerable Items { get; private set; }

    public ObservableCollection<object> SelectedItems { get; private set; }

    public bool IsEditable { get; private set; }

    public bool IsMultiple { get; private set; }

    /// <summary>
    /// Completes with SelectionConfirmedArgs or SelectionCancelledArgs.
    /// </summary>
    public Task<EventArgs> Result => _result.Task;

    public object SelectedItem
    {
        get => _selectedItem;
        set
        {
            if (!SetProperty(ref _selectedItem, value))
            {
                return;
            }

            if (!IsEditable && !IsMultiple && value != null)
            {
                _result.TrySetResult(new SelectionConfirmedArgs(value, null));
            }
        }
    }

    /// <summary>
    /// Called before the sheet is shown. Without selected items the list starts a collection of its
    /// own.
    /// </summary>
    public void Present(IEnumerable items, object selectedItem, ObservableCollection<object> selectedItems, bool isEditable, bool isMultiple)
    {
        Items = items;
        _selectedItem = selectedItem;
        SelectedItems = selectedItems ?? new ObservableCollection<object>();
        IsEditable = isEditable;
        IsMultiple = isMultiple;

        // The sheet is bound to this model before it is presented: every binding reads again.
        OnPropertyChanged(string.Empty);
    }

    [RelayCommand]
    private void SelectionConfirmed(SelectionConfirmedArgs args)
    {
        _result.TrySetResult(args);
    }

    [RelayCommand]
    private void SelectionCancelled(SelectionCancelledArgs args)
    {
        _result.TrySetResult(args);
    }
}
