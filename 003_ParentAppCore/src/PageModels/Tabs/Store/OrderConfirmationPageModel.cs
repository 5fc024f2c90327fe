/*
 * Shows the confirmation after a checkout and decides where the user goes next. The constructor
 * empties the shared shopping basket. The checkout result arrives as a query attribute and is
 * logged together with the page service's current quick-checkout mode. Going back reads that mode,
 * and for wraparound care also the stored group type, to pick a route. It clears the mode before
 * navigating. Opening order details passes the same stored result on.
 */
using AppFramework.Core.Extensions;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.Store;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.PageModels.Tabs.Store;

public partial class OrderConfirmationPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    public IAppEnvironment AppEnvironment { get; }

    private CheckoutResult _checkoutResult;

    public OrderConfirmationPageModel(IPageService pageService, IAppEnvironment appEnvironment)
    {
        AppEnvironment = appEnvironment;
        _pageService = pageService;

        //Empty basket only once confirmation success
        //so user can browse other items in the store  
        appEnvironment.ShoppingBasket.EmptyBasket();
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // The entry is read and cast outside the try, so a missing "CheckoutResult" key or a value
        // of another type throws here instead of being logged below.
        _checkoutResult = (CheckoutResult)query["CheckoutResult"];
        try
        {
            // The result is turned into JSON text first, so the log entry carries the whole object
            // as one string. A serialization error goes to the catch and only produces an error
            // log; the page keeps working.
            string json = JsonConvert.SerializeObject(_checkoutResult);
            Logger.ForContext("QuickCheckout", _pageService.QuickCheckOut.ToString())
                .Information("Order confirmed with {@CheckoutResult}", json);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "Logging checkout result failed");
        }
    }

    [RelayCommand]
    private async Task NavigateBackAsync()
    {
        try
        {
            // Each branch sets QuickCheckOut back to None before navigating, so a later
            // confirmation on the plain store path does not reuse an old quick-checkout target.
            if (_pageService.QuickCheckOut == QuickCheckOut.DinnerMenu)
            {
                // The flag tells the target page that it is being reopened after a finished quick
                // checkout.
                IDictionary<string, object> queryAttributes = new Dictionary<string, object>
                {
                    { "QuickCheckoutResult", true }
                };
                _pageService.QuickCheckOut = QuickCheckOut.None;

                await _pageService.NavigateToAsync($"//{BRANELORNavigationRoute.MyChild}/{BRANELORNavigationRoute.Dinner}/{BRANELORNavigationRoute.DinnerMenu}", queryAttributes);
            }
            else if (_pageService.QuickCheckOut == QuickCheckOut.WraparoundCare)
            {
                IDictionary<string, object> queryAttributes = new Dictionary<string, object>
                {
                    { "QuickCheckoutResult", true }
                };

                _pageService.QuickCheckOut = QuickCheckOut.None;
                var navigateRoute = string.Empty;
                if (_pageService.QuickCheckOutGroupType != null)
                {
                    // Clubs and Trips both lead to the ClubsTrips section. WraparoundCare and any
                    // other value lead to WraparoundCare. For example, a Trips group gives
                    // "//MyChild-route/ClubsTrips-route/WraparoundCareDetails-route".
                    switch (_pageService.QuickCheckOutGroupType)
                    {
                        case Models.WebServices.QUALEDOR.ClubsTrips.BRANELORGroupType.Clubs:
                            navigateRoute = BRANELORNavigationRoute.ClubsTrips;
                            break;
                        case Models.WebServices.QUALEDOR.ClubsTrips.BRANELORGroupType.Trips:
                            navigateRoute = BRANELORNavigationRoute.ClubsTrips;
                            break;
                        case Models.WebServices.QUALEDOR.ClubsTrips.BRANELORGroupType.WraparoundCare:
                            navigateRoute = BRANELORNavigationRoute.WraparoundCare;
                            break;
                        default:
                            navigateRoute = BRANELORNavigationRoute.WraparoundCare;
                            break;
                    }
                    // The group type is cleared only after it has been used, so the next quick
                    // checkout starts with no stale group.
                    _pageService.QuickCheckOutGroupType = null;
                }
            
                await _pageService.NavigateToAsync($"//{BRANELORNavigationRoute.MyChild}/{navigateRoute}/{BRANELORNavigationRoute.WraparoundCareDetails}", queryAttributes);
            }
            else
            {
                _pageService.QuickCheckOut = QuickCheckOut.None;
                // Without a quick-checkout mode, navigation first goes to the MyChild root,
                // passing false as the second argument, and then goes to the Store root.
                await _pageService.NavigateToAsync("//" + BRANELORNavigationRoute.MyChild, false);
                await _pageService.NavigateToAsync("//" + BRANELORNavigationRoute.Store);
            }
        }
        catch (Exception ex)
        {
            // Any navigation failure in these branches is logged and swallowed, so the command
            // never faults.
            Logger.Error(ex, "NavigateBackAsync failed");
        }
    }

    [RelayCommand]
    private async Task NavigateOrderDetailsAsync()
    {


        IDictionary<string, object> queryAttributes = new Dictionary<string, object>
        {
            { "CheckoutResult", _checkoutResult }
        };

        // The result received in ApplyQueryAttributes is forwarded. A null route constant becomes
        // an empty string.
        await _pageService.NavigateToAsync(BRANELORNavigationRoute.OrderDetails ?? "", queryAttributes);
    }
}
