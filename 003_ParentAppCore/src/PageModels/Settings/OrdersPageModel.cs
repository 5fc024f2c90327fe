/*
 * Lists the user's orders in date sections and lets the user narrow them by payment method.
 * InitializeAsync fetches the orders once and applies the "All" filter; on failure it logs the
 * exception and leaves _userOrders null. Each later filter choice rebuilds OrderGroups from that
 * full set. Tapping an order passes both the order and the whole set to the details page, which
 * finds the order's items there without another fetch.
 */
using System.Collections.ObjectModel;
using AppFramework.Core.Extensions;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;

namespace ParentApp.Core.PageModels.Settings
{
    public partial class OrdersPageModel : PageModelBase
    {
        private readonly IPageService _pageService;
        private readonly IOrdersDataServices _ordersDataServices;

        #region Public properties

        public string FilterTitle {
            get;
            set {
                if (string.Equals(field, value, StringComparison.Ordinal))
                {
                    return;
                }

                field = value;
                OnPropertyChanged();
            }
        } = "All";
        
        /// <summary>
        /// Holds the unfiltered result so that every filter starts from all orders, not from the
        /// previous selection.
        /// </summary>
        private UserOrdersDTO _userOrders {
            get;
            set {
                if (Equals(field, value)) {
                    return;
                }

                field = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<OrdersGroup> OrderGroups {
            get;
            set {
                if (Equals(field, value)) {
                    return;
                }

                field = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Ctor
        
        public OrdersPageModel(
            IPageService pageService,
            IOrdersDataServices ordersDataServices)
        {
            _pageService = pageService;
            _ordersDataServices = ordersDataServices;
        }

        #endregion

        #region Overrides

        public override async Task InitializeAsync()
        {
            try
            {
                _userOrders = await _ordersDataServices.OrdersByUserAsync();
                
                FilterOrders("All");
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }
        #endregion
        
        #region Commands

        [RelayCommand]
        private async Task NavigateOrderDetailsAsync(OrderDTO orderDTO)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "orderDTO", orderDTO }, { "userOrdersDTO", _userOrders } };
            await _pageService.NavigateToAsync("/" + BRANELORNavigationRoute.OrderDetails, parameters);
        }
        
        [RelayCommand]
        private async Task FilterOrdersAsync()
        {
            // These strings are shown as-is and compared exactly against each order's
            // PaymentMethod.
            List<string> paymentMethods = new List<string>{ "All", "Transfer", "Cash", "Card", "PayPoint" };
            var filterResult = await _pageService.DisplaySheetSingleSelection(paymentMethods) as string;
            
            // A null result means the sheet was dismissed, and the current filter is kept. Without
            // the orders (their load failed) there is nothing to filter.
            if (filterResult == null || _userOrders == null)
            {
                return;
            }
            FilterOrders(filterResult);
        }
        #endregion

        #region Methods
        
        private void FilterOrders(string filterTitle)
        {
            FilterTitle = filterTitle;
            List<OrderDTO> orders = null;
            // Any other title keeps only exact, case-sensitive PaymentMethod matches. For example,
            // "Card" keeps an order whose method is "Card" and drops one whose method is "card".
            if (FilterTitle.Equals("All"))
            {
                orders = _userOrders.Orders.ToList();
            }
            else
            {
                orders = _userOrders.Orders.Where(o => o.PaymentMethod.Equals(FilterTitle)).ToList();
            }
            
            // The first call creates the collection. Later calls clear and refill the same
            // instance, so the bound view receives Clear and Add notifications instead of a new
            // reference.
            if (OrderGroups == null)
            {
                OrderGroups = new ObservableCollection<OrdersGroup>();
            }
            else
            {
                OrderGroups.Clear();
            }
            
            // GroupBy keeps the order in which each date key first appears and the source order
            // within a group. Orders dated A, B, A give section A with two orders, then section B
            // with one.
            var orderGroups = orders.GroupBy(i => i.OrderDateFormatted);
            
            foreach (var item in orderGroups)
            {
                // isFirstGroup is always false here.
                OrderGroups.Add(new OrdersGroup(item.Key, false, item.ToObservableCollection()));
            }
        }

        #endregion
    }
    
    /// <summary>
    /// A section for a grouped list: an observable collection of orders, plus a title and a
    /// first-group flag. The base constructor copies the given orders into this collection.
    /// </summary>
    public class OrdersGroup : ObservableCollection<OrderDTO>
    {
        string groupTitle;
        public string GroupTitle {
            get => groupTitle;
            private set {
                if (string.Equals(groupTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                groupTitle = value;
                // Uses the collection's own protected PropertyChanged raiser, because
                // ObservableCollection has no CallerMemberName overload.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(GroupTitle)));
            }
        }

        public bool IsFirstGroup { get; }

        public OrdersGroup(string groupTitle, bool isFirstGroup, ObservableCollection<OrderDTO> orders) : base(orders)
        {
            GroupTitle = groupTitle;
            IsFirstGroup = isFirstGroup;
        }
    }
}
