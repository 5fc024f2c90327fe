/*
 * List view built on SfListView that lets the user change a selection and then either confirm or
 * cancel it. The constructor snapshots the selection just before the first change, and the
 * generated BackCommand and DoneCommand then report either that snapshot or the current selection.
 * Each outcome is delivered twice, in order. Subscribers to SelectionConfirmed or
 * SelectionCancelled hear first, through weak event managers. The matching bindable command runs
 * next, if it is set and can execute.
 */
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.DataSource.Extensions;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace AppFramework.Controls.ListSelection
{
    public partial class WelnelorListView : SfListView
    {
        #region Private Fields

        /// <summary>
        /// Handlers are held weakly, so subscribing does not keep a page or view model alive just
        /// because this list still exists.
        /// </summary>
        private readonly WeakEventManager<SelectionConfirmedArgs> _selectionConfirmedEventManager = new();
        private readonly WeakEventManager<SelectionCancelledArgs> _selectionCancelledEventManager = new();

        /// <summary>
        /// While this is true, Back treats the current selection as the original one; the
        /// SelectionChanging handler sets it to false on the first change.
        /// </summary>
        private bool _isFirstTap = true;
        /// <summary>
        /// Hold the selection captured before the first change; Back reports these once _isFirstTap
        /// is false.
        /// </summary>
        private object _tempSelection = null;
        private ObservableCollection<object> _tempSelections = null;

        #endregion
        #region PublicEvents

        public event EventHandler<SelectionConfirmedArgs> SelectionConfirmed
        {
            add => _selectionConfirmedEventManager.AddEventHandler(value);
            remove => _selectionConfirmedEventManager.RemoveEventHandler(value);
        }

        /// <summary>
        /// RaiseEvent finds handlers by event name, so nameof keeps the name in step with the event
        /// declaration.
        /// </summary>
        private void OnSelectionConfirmed(SelectionConfirmedArgs args) =>
            _selectionConfirmedEventManager.RaiseEvent(this, args, nameof(SelectionConfirmed));

        public event EventHandler<SelectionCancelledArgs> SelectionCancelled
        {
            add => _selectionCancelledEventManager.AddEventHandler(value);
            remove => _selectionCancelledEventManager.RemoveEventHandler(value);
        }

        private void OnSelectionCancelled(SelectionCancelledArgs args) =>
            _selectionCancelledEventManager.RaiseEvent(this, args, nameof(SelectionCancelled));

        #endregion

        #region Public Fields
        /// <summary>
        /// Optional command run after SelectionConfirmed is raised, taking the same
        /// SelectionConfirmedArgs as its parameter.
        /// </summary>
        public static readonly BindableProperty SelectionConfirmedCommandProperty =
            BindableProperty.Create(
                nameof(SelectionConfirmedCommand),
                typeof(ICommand),
                typeof(WelnelorListView)
            );
        public ICommand SelectionConfirmedCommand
        {
            get => (ICommand)GetValue(SelectionConfirmedCommandProperty);
            set
            {
                if (object.Equals(SelectionConfirmedCommand, value))
                {
                    return;
                }

                SetValue(SelectionConfirmedCommandProperty, value);
                // Also raises a change under DoneCommand, the name the toolkit generates for the
                // Done method's command, before raising the command property's own name.
                OnPropertyChanged("DoneCommand");
                OnPropertyChanged(nameof(SelectionConfirmedCommand));
            }
        }

        /// <summary>
        /// Optional command run after SelectionCancelled is raised, receiving the original
        /// selection.
        /// </summary>
        public static readonly BindableProperty SelectionCancelledCommandProperty =
           BindableProperty.Create(
               nameof(SelectionCancelledCommand),
               typeof(ICommand),
               typeof(WelnelorListView)
           );
        public ICommand SelectionCancelledCommand
        {
            get => (ICommand)GetValue(SelectionCancelledCommandProperty);
            set
            {
                if (object.Equals(SelectionCancelledCommand, value))
                {
                    return;
                }
                SetValue(SelectionCancelledCommandProperty, value);
                OnPropertyChanged("BackCommand");
                OnPropertyChanged(nameof(SelectionCancelledCommand));
            }
        }

        #endregion

        #region Constructor
        public WelnelorListView()
        {
            // SelectionChanging is raised before the new selection is applied, so SelectedItem and
            // SelectedItems still hold the values the user started with.
            SelectionChanging += (sender, args) =>
            {
                if (_isFirstTap)
                {
                    _isFirstTap = false;

                    _tempSelection = SelectedItem;
                    // If SelectedItems is null, the null-conditional stores null as the snapshot.
                    _tempSelections = SelectedItems?.ToObservableCollection();
                }
            };
        }
        #endregion

        #region Command Methods
        /// <summary>
        /// RelayCommand generates BackCommand from this method for binding from XAML.
        /// </summary>
        [RelayCommand]
        private void Back()
        {
            // If no selection change has happened yet, the current selection is the original one;
            // otherwise the snapshot is reported. For example, start on A, tap B, press back, and
            // the args carry A.
            var selectedItem = _isFirstTap ? SelectedItem : _tempSelection;
            var selectedItems = _isFirstTap ? SelectedItems : _tempSelections;
            var selectionCancelledArgs = new SelectionCancelledArgs(selectedItem, selectedItems);
            OnSelectionCancelled(selectionCancelledArgs);

            if (SelectionCancelledCommand != null)
            {
                // A null or non-executing command is skipped; by this point the event subscribers
                // have already been told.
                if (SelectionCancelledCommand.CanExecute(selectionCancelledArgs))
                {
                    SelectionCancelledCommand.Execute(selectionCancelledArgs);
                }
            }
        }

        [RelayCommand]
        private void Done()
        {
            // Done reports the live SelectedItem and SelectedItems, not the snapshot.
            var selectedItem = SelectedItem;
            var selectedItems = SelectedItems;
            var selectionConfirmedArgs = new SelectionConfirmedArgs(selectedItem, selectedItems);
            OnSelectionConfirmed(selectionConfirmedArgs);

            if (SelectionConfirmedCommand != null)
            {
                if (SelectionConfirmedCommand.CanExecute(selectionConfirmedArgs))
                {
                    SelectionConfirmedCommand.Execute(selectionConfirmedArgs);
                }
            }
        }
        #endregion
    }

    //Event Argument for use with SelectionConfirmed event
    public class SelectionConfirmedArgs : EventArgs
    {
        public object SelectedItem { get; }
        public ObservableCollection<object> SelectedItems { get; }
        public SelectionConfirmedArgs(object selectedItem, ObservableCollection<object> selectedItems) =>
            (SelectedItem, SelectedItems) = (selectedItem, selectedItems);
    }

    //Event Argument for use with SelectionCancelled event
    public class SelectionCancelledArgs : EventArgs
    {
        /// <summary>
        /// Holds the selection as it was before the first change, or the current one if nothing
        /// changed.
        /// </summary>
        public object OriginalSelectedItem { get; }
        public ObservableCollection<object> OriginalSelectedItems { get; }
        public SelectionCancelledArgs(object originalSelectedItem, ObservableCollection<object> originalSelectedItems) =>
            (OriginalSelectedItem, OriginalSelectedItems) = (originalSelectedItem, originalSelectedItems);
    }
}
