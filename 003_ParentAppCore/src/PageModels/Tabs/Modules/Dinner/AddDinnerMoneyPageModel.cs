/*
 * Lets the user top up dinner money. Query parameters bring in the current balance, which seeds
 * the shared view model. When the view model raises DinnerMoneyAdded, the handler detaches itself,
 * leaves this page and opens the shopping basket.
 */
using System;
using System.Collections.Generic;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.ViewModels.Dinner;

namespace ParentApp.Core.PageModels.Tabs.Modules.Dinner
{
    public class AddDinnerMoneyPageModel : PageModelBase
    {
        private readonly IPageService _pageService;
        public AddDinnerMoneyViewModel AddDinnerMoneyViewModel { get; }

        public AddDinnerMoneyPageModel(
            IPageService pageService,
            AddDinnerMoneyViewModel addDinnerMoneyViewModel)
        {
            _pageService = pageService;

            AddDinnerMoneyViewModel = addDinnerMoneyViewModel;           
            // The handler is attached once per page model and detaches itself on its first run, so
            // each page instance reacts to at most one DinnerMoneyAdded event.
            AddDinnerMoneyViewModel.DinnerMoneyAdded += ExecuteDinnerMoneyAdded;
        }

        public override void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.ContainsKey("amount"))
            {
                // The explicit cast unboxes, so the caller must pass a boxed decimal; a boxed
                // double or string throws InvalidCastException.
                AddDinnerMoneyViewModel.CurrentAmount = (decimal)query["amount"];
                // A negative balance pre-fills the amount owed: a CurrentAmount of -12.50 sets
                // EnteredAmount to "12.50" (formatted with the current culture). Zero or positive
                // balances leave EnteredAmount untouched.
                if (AddDinnerMoneyViewModel.CurrentAmount < 0)
                {
                    AddDinnerMoneyViewModel.EnteredAmount = (AddDinnerMoneyViewModel.CurrentAmount * -1).ToString();
                }
            }
        }

        async void ExecuteDinnerMoneyAdded(object sender, EventArgs args)
        {
            // Both the held view model and the sender are detached, so a later raise from either
            // instance cannot start navigation again.
            AddDinnerMoneyViewModel.DinnerMoneyAdded -= ExecuteDinnerMoneyAdded;
            ((AddDinnerMoneyViewModel)sender).DinnerMoneyAdded -= ExecuteDinnerMoneyAdded;

            // The relative ".." route is awaited before the absolute basket route is requested, so
            // the two navigations run in that order.
            await _pageService.NavigateToAsync("..");
            await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.ShoppingBasket}");
        }
    }
}
