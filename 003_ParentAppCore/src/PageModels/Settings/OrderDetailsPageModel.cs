/*
 * Shows one order and its line items, reached either from the order list or after a checkout.
 * ApplyQueryAttributes runs first and stores what navigation passed: a CheckoutResult, or an order
 * together with the user's full order set. InitializeAsync then picks a branch by whether a
 * checkout result is present. The checkout branch refetches the user's orders and matches on
 * TransactionID when a WorldPay URL exists, or on OrderNumber otherwise. The list branch looks the
 * order up in the passed set. DismissAsync routes away according to the page service's
 * QuickCheckOut flag, resetting that shared flag before it navigates.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using AppFramework.Core.Extensions;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;

namespace ParentApp.Core.PageModels.Settings
{
    public partial class OrderDetailsPageModel : PageModelBase
    {
        private readonly IPageService _pageService;
        private readonly IOrdersDataServices _ordersDataServices;
        private readonly IAppEnvironment _appEnvironment;

        #region Public properties

        public ObservableCollection<OrderItemDTO> OrderItems {
            get;
            set {
                if (Equals(field, value)) {
                    return;
                }

                field = value;
                OnPropertyChanged();
            }
        }

        public OrderDTO UserOrder {
            get;
            set {
                if (Equals(field, value)) {
                    return;
                }

                field = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Starts true and is set false only on the checkout branch, so opening from the order list
        /// keeps the back button.
        /// </summary>
        bool isBackButtonVisible = true;
        public bool IsBackButtonVisible {
            get => isBackButtonVisible;
            set {
                if (isBackButtonVisible == value) {
                    return;
                }

                isBackButtonVisible = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Set only on the checkout branch and left null otherwise.
        /// </summary>
        public ImageSource RightIcon {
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

        public OrderDetailsPageModel(
            IPageService pageService,
            IOrdersDataServices ordersDataServices,
            IAppEnvironment appEnvironment)
        {
            _pageService = pageService;
            _ordersDataServices = ordersDataServices;
            _appEnvironment = appEnvironment;
        }

        #endregion

        #region Overrides

        public override void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("CheckoutResult", out var result))
            {
                // Returning here means the order keys are never read, so _orderDTO and
                // _userOrdersDTO stay null on this path.
                CheckoutResult = (CheckoutResult)result;
                return;
            }
            
            // Without a checkout result, both keys are required: a missing key throws, and a value
            // of another type fails the cast.
            _orderDTO = (OrderDTO)query["orderDTO"];
            _userOrdersDTO = (UserOrdersDTO)query["userOrdersDTO"];
        }

        private OrderDTO _orderDTO;
        private UserOrdersDTO _userOrdersDTO;

        /// <summary>
        /// The generated CheckoutResult property raises change notification, while InitializeAsync
        /// reads this backing field directly.
        /// </summary>
        [ObservableProperty]
        private CheckoutResult _checkoutResult;


        public override async Task InitializeAsync()
        {
            if (_checkoutResult != null)
            {
                IsBackButtonVisible = false;
                RightIcon = new FontImageSource {
                    Glyph = "\uE59B",
                    FontFamily = "Regular",
                    Size = 20,
                    Color = Color.FromHex("#475568")
                };
                
                // The checkout branch receives no order list, so the user's orders are fetched
                // here to find the new one.
                var userResponse = await _ordersDataServices.OrdersByUserAsync();
                
                // InternalOrderNumber is compared with TransactionID when a WorldPay URL exists,
                // and with OrderNumber otherwise. If both strings are empty, UserOrder and
                // OrderItems keep their previous values.
                if (!string.IsNullOrEmpty(_checkoutResult.WorldPayUrl))
                {
                    // FirstOrDefault can yield null when no order matches; the item list is then
                    // left empty.
                    UserOrder = userResponse.Orders.FirstOrDefault(o => o.TransactionID == _checkoutResult.InternalOrderNumber);
                    OrderItems = userResponse.OrderItems.Where(i => i.OrderID == UserOrder?.OrderID).ToObservableCollection();
                }
                else if (!string.IsNullOrEmpty(_checkoutResult.InternalOrderNumber))
                {
                    UserOrder = userResponse.Orders.FirstOrDefault(o => o.OrderNumber == _checkoutResult.InternalOrderNumber);
                    OrderItems = userResponse.OrderItems.Where(i => i.OrderID == UserOrder.OrderID).ToObservableCollection();
                }
            }
            else
            {
                // Expects the passed set to contain the order: First throws when no OrderID
                // matches.
                UserOrder = _userOrdersDTO.Orders.First(o => o.OrderID == _orderDTO.OrderID);
                // Items are filtered by the passed order's OrderID, which equals UserOrder's
                // OrderID because of the match above.
                OrderItems = _userOrdersDTO.OrderItems.Where(i => i.OrderID == _orderDTO.OrderID).ToObservableCollection();
            }
        }

        #endregion
        
        #region Commands

        [RelayCommand]
        private async Task DismissAsync()
        {
            // The flag is reset to None before navigating, so a later dismissal that is not part
            // of a quick checkout takes the default path.
            if (_pageService.QuickCheckOut == QuickCheckOut.DinnerMenu)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object> { { "QuickCheckoutResult", true } };
                _pageService.QuickCheckOut = QuickCheckOut.None;
                await _pageService.NavigateToAsync($"//{BRANELORNavigationRoute.MyChild}/{BRANELORNavigationRoute.Dinner}/{BRANELORNavigationRoute.DinnerMenu}", parameters);
            }
            else if (_pageService.QuickCheckOut == QuickCheckOut.WraparoundCare)
            {
                // Stays empty when no group type is set.
                string routeName = "";
                if (_pageService.QuickCheckOutGroupType != null)
                {
                    // Clubs and Trips share the ClubsTrips route, while WraparoundCare and any
                    // other value use the WraparoundCare route.
                    switch (_pageService.QuickCheckOutGroupType)
                    {
                        case BRANELORGroupType.Clubs:
                            routeName = BRANELORNavigationRoute.ClubsTrips;
                            break;
                        case BRANELORGroupType.Trips:
                            routeName = BRANELORNavigationRoute.ClubsTrips;
                            break;
                        case BRANELORGroupType.WraparoundCare:
                            routeName = BRANELORNavigationRoute.WraparoundCare;
                            break;
                        default:
                            routeName = BRANELORNavigationRoute.WraparoundCare;
                            break;
                    }

                    // Cleared after use so that a stale group type cannot steer the next quick
                    // checkout.
                    _pageService.QuickCheckOutGroupType = null;
                }
                Dictionary<string, object> parameters = new Dictionary<string, object> { { "QuickCheckoutResult", true } };
                _pageService.QuickCheckOut = QuickCheckOut.None;
                await _pageService.NavigateToAsync($"//{BRANELORNavigationRoute.MyChild}/{routeName}/{BRANELORNavigationRoute.WraparoundCareDetails}", parameters);
            }
            else
            {
                // Navigates first to the MyChild root and then to the Store root, with no result
                // parameters.
                await _pageService.NavigateToAsync("//" + BRANELORNavigationRoute.MyChild, false);
				await _pageService.NavigateToAsync("//" + BRANELORNavigationRoute.Store);
            }
        }

        #endregion
    }
}
