/*
 * Turns either a shopping basket or an existing order given for direct checkout into an order
 * request, checks product stock, submits the request through the orders data service and turns the
 * returned status code into a checkout result or an exception. Both public CheckoutAsync overloads
 * go through StartOrderProcessAsync, which builds the order, its items and the card and address
 * parameters, and then through HandleOrderResult, which decides the outcome from StatusCode. The
 * stock check runs inside StartOrderProcessAsync before submission, and OutOfStockException stops
 * the checkout before any order is sent. CheckoutException, declared alongside, carries the status
 * code of a rejected order to callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppFramework.Core.Contracts.WebServices.Authentication;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Exceptions.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.Environment;
using Serilog;

namespace ParentApp.Core.Managers
{
    public class CheckoutManager : ICheckoutManager
    {
        private readonly IPageService _pageService;
        private readonly IAppEnvironment _appEnvironment;
        private readonly IOrdersDataServices _ordersDataServices;
        private readonly IAccountStore _accountStore;
        private readonly IBaseAddressProvider _baseAddressProvider;
        public CheckoutManager(IPageService pageService,
            IAppEnvironment appEnvironment,
            IOrdersDataServices ordersDataServices,
            IAccountStore accountStore,
            IBaseAddressProvider baseAddressProvider)
        {
            _pageService = pageService;
            _appEnvironment = appEnvironment;
            _ordersDataServices = ordersDataServices;
            _accountStore = accountStore;
            _baseAddressProvider = baseAddressProvider;
        }

        /// <summary>
        /// Basket checkout: directCheckout is passed as null, so the order items are built from the
        /// basket's contents and the total comes from the basket.
        /// </summary>
        public async Task<CheckoutResult> CheckoutAsync(IShoppingBasket shoppingBasket, PaymentMethod paymentMethod, SavedCardAddress savedCardAddress)
        {
            var start = await StartOrderProcessAsync(shoppingBasket, paymentMethod, null, savedCardAddress);
            return await HandleOrderResult(start.Item1, start.Item2, paymentMethod);
        }

        /// <summary>
        /// Direct checkout: no basket is passed, so the order carries no items and takes its ID,
        /// number and total from directCheckout.
        /// </summary>
        public async Task<CheckoutResult> CheckoutAsync(DirectCheckout directCheckout, PaymentMethod paymentMethod, SavedCardAddress savedCardAddress)
        {
            var start = await StartOrderProcessAsync(null, paymentMethod, directCheckout, savedCardAddress);
            return await HandleOrderResult(start.Item1, start.Item2, paymentMethod);
        }

        /// <summary>
        /// StatusCode is tested in the order written, so earlier branches take precedence. Only
        /// WORLDPAY and the success codes return a result. Every other code throws, and any code
        /// not listed falls through to the final CheckoutException.
        /// </summary>
        private async Task<CheckoutResult> HandleOrderResult(BRANELOROrderTransactionResponseDTO response, SagePayParameterDTO sagePayParameterDTO, PaymentMethod paymentMethod)
        { 
            if (response.StatusCode == "WORLDPAY")
            {
                // The caller gets the WorldPay URL so that the bank authentication step can be
                // carried out before the order completes.
                return new CheckoutResult(CheckoutResultType.BankRequiresAuthentication, response.InternalOrderID,
                   response.InternalOrderNumber, response.WorldPayPaymentURL);
            }
            else if (response.StatusCode == "-1")
            {
                throw new CheckoutException(response.StatusCode, response.StatusDetail);
            }
            else if (response.StatusCode == "2000")
            {
                throw new CheckoutException(response.StatusCode, response.StatusDetail);
            }
            else if ((response.StatusCode == "0000") || (response.StatusCode == "1" && (paymentMethod is PayPointPaymentMethod || paymentMethod is OfflinePaymentMethod)))
            {
                return new CheckoutResult(CheckoutResultType.Success, response.InternalOrderID,
                    response.InternalOrderNumber, response.WorldPayPaymentURL);
            }
            else if (response.StatusCode == "2007" || response.StatusCode == "2021")
            {
                // Codes 2007 and 2021 raise NotSupportedException rather than CheckoutException,
                // so a caller that catches only CheckoutException does not handle them.
                throw new NotSupportedException("SagePay Not Supported!");
            }
            else if (response.StatusCode == "ALREADYPAID")
            {
                throw new CheckoutException(response.StatusCode, response.StatusDetail);
            }
            else if (response.StatusCode == "1")
            {
                return new CheckoutResult(CheckoutResultType.Success, response.InternalOrderID, response.InternalOrderNumber, "");
            }
            else
            {
                // Any unrecognised status code, including null, ends here with the service's
                // detail text as the exception message.
                throw new CheckoutException(response.StatusCode, response.StatusDetail);
            }
        }

        /// <summary>
        /// Exactly one of shoppingBasket and directCheckout is expected to be non-null, because
        /// shoppingBasket is dereferenced whenever directCheckout is null. Returns the service
        /// response together with the card parameters that were sent.
        /// </summary>
        private async Task<Tuple<BRANELOROrderTransactionResponseDTO, SagePayParameterDTO>> StartOrderProcessAsync(IShoppingBasket? shoppingBasket, PaymentMethod paymentMethod, DirectCheckout? directCheckout, SavedCardAddress savedCardAddress)
        {
            var selectedAccount = _accountStore.GetSelectedAccount();
            List<BRANELOROrderItemDTO>? items = null;
            // Items are built only for a basket checkout. For a direct checkout OrderItems stays
            // null, and the order is identified by the OrderID and OrderNumber from
            // directCheckout.
            if (directCheckout == null)
            {
                items = new List<BRANELOROrderItemDTO>();
                // Each basket item becomes one order item according to its runtime type. A basket
                // item of any other type adds nothing to the order.
                foreach (var basketItem in shoppingBasket.BasketItems)
                {
                    if (basketItem is ProductBasketItem productBasket)
                    {
                        // Products keep the basket quantity. An item with no variation gets
                        // ProductVariantID 0, which the variation stock check compares against.
                        BRANELOROrderItemDTO addItem = new BRANELOROrderItemDTO()
                        {
                            OrderItemTypeID = 3, //3 - Products, DT_OrderItemType
                            OrderItemPrice = productBasket.UnitPrice,
                            OrderItemQuantity = productBasket.Quantity,
                            ProductID = productBasket.ItemId,
                            PersonID = productBasket.Student.Id,
                            ProductVariantID = productBasket.ProductVariation?.ProductVariationID ?? 0,
                            IsDeposit = productBasket.PaymentOptionSelection.IsDeposit,
                            PaymentInstalmentID = 0,
                            IsPartPay = productBasket.PaymentOptionSelection.IsPartPay
                        };
                        items.Add(addItem);
                    }
                    else if (basketItem is InstallmentPaymentBasketItem installmentProductBasket)
                    {
                        // An instalment is charged as one unit at the basket price, with its own
                        // PaymentInstalmentID. A positive ID keeps it out of the stock check in
                        // GetOutOfStockProducts.
                        BRANELOROrderItemDTO addItem = new BRANELOROrderItemDTO()
                        {
                            OrderItemTypeID =
                                (installmentProductBasket.Installment.ItemType == "Product")
                                    ? 3 //3 - Product, DT_OrderItemType, 
                                    : 1, //1 - Activity, DT_OrderItemType
                            OrderItemPrice = installmentProductBasket.UnitPrice,
                            OrderItemQuantity = 1,
                            ProductID = installmentProductBasket.InstallmentItem.ProductID,
                            PersonID = installmentProductBasket.Student.Id,
                            ProductVariantID = 0,
                            IsDeposit = false,
                            PaymentInstalmentID = installmentProductBasket.InstallmentItem.PaymentInstalmentID,
                            IsPartPay = installmentProductBasket.InstallmentItem.IsPartPay
                        };
                        items.Add(addItem);
                    }
                    else if (basketItem is WraparoundCareBalanceBasketItem wraparoundCareBalanceBasket)
                    {
                        // A wraparound care balance top-up has no product, so its item ID goes
                        // into RunningBalanceClubID and ProductID is 0.
                        BRANELOROrderItemDTO addItem = new BRANELOROrderItemDTO()
                        {
                            OrderItemTypeID = 1,
                            OrderItemPrice = wraparoundCareBalanceBasket.UnitPrice,
                            OrderItemQuantity = 1,
                            ProductID = 0,
                            RunningBalanceClubID = wraparoundCareBalanceBasket.ItemId,
                            PersonID = wraparoundCareBalanceBasket.Student.Id,
                            ProductVariantID = 0,
                            IsDeposit = false,
                            PaymentInstalmentID = 0,
                            IsPartPay = false
                        };
                        items.Add(addItem);
                    }
                    else if (basketItem is ClubTripBasketItem clubTripBasket)
                    {
                        // Unlike products, the price is read from PaymentOptionSelection rather
                        // than the basket item, and ProductVariantID is left at its default.
                        BRANELOROrderItemDTO addItem = new BRANELOROrderItemDTO()
                        {
                            OrderItemTypeID = 1, //Club OrderItemType
                            OrderItemPrice = clubTripBasket.PaymentOptionSelection.UnitPrice,
                            OrderItemQuantity = 1, //Clubs only
                            PersonID = clubTripBasket.Student.Id,
                            ProductID = clubTripBasket.ItemId,
                            IsDeposit = clubTripBasket.PaymentOptionSelection.IsDeposit,
                            PaymentInstalmentID = 0,
                            IsPartPay = clubTripBasket.PaymentOptionSelection.IsPartPay
                        };
                        items.Add(addItem);
                    }
                    else if (basketItem is DinnerMoneyBasketItem dinnerBasketItem)
                    {
                        // Dinner money sends only type, amount, quantity and person, and every
                        // other field keeps its default.
                        BRANELOROrderItemDTO addItem = new BRANELOROrderItemDTO()
                        {
                            OrderItemTypeID = 2,
                            OrderItemPrice = dinnerBasketItem.Amount,
                            OrderItemQuantity = 1,
                            PersonID = dinnerBasketItem.Student.Id
                        };

                        items.Add(addItem);
                    }
                }
            }

           // For a direct checkout the order records Cash as PaymentMethodID and the chosen method
           // in NewPaymentMethodID. For a basket the chosen method goes in PaymentMethodID and
           // NewPaymentMethodID stays at its default. OrderDate is local time formatted as text.
           var order = new BRANELOROrderDTO()
            {
                OrderID = directCheckout?.OrderID ?? 0,
                OrderNumber = directCheckout?.OrderNumber ?? "",
                OrderedBy = selectedAccount.AccountProfile.UserId,
                OrderTotalAmount = directCheckout?.TotalAmount ?? shoppingBasket.TotalAmount,
                OrderStateID = 3, //Processing
                PaymentMethodID = directCheckout != null ? BRANELORPaymentMethodsDTO.Cash : paymentMethod.PaymentMethodId,
                OrderDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                OrderCreatedVia = BRANELOROrderCreatedViaDTO.QUALEDOR_App,
                OrderItems = items,
                NewPaymentMethodID = directCheckout != null ? (BRANELORPaymentMethodsDTO)paymentMethod.PaymentMethodId : default(BRANELORPaymentMethodsDTO)
            };

            PaymentProcessDTO paymentProcess = new PaymentProcessDTO
            {
                order = order,
            };

            // These parameters are filled for every payment method, not only cards. Without a
            // saved card address the address fields are empty strings, while the country is set to
            // GB in every case.
            SagePayParameterDTO sagePayParameter = new SagePayParameterDTO();
            sagePayParameter.SchoolID = selectedAccount.AccountProfile.SchoolId.ToString();
            sagePayParameter.UserID = selectedAccount.AccountProfile.UserId;
            sagePayParameter.address1 = savedCardAddress != null ? savedCardAddress.Address : "";
            sagePayParameter.city = savedCardAddress != null ? savedCardAddress.City : "";
            sagePayParameter.postalCode = savedCardAddress != null ? savedCardAddress.PostCode : "";
            sagePayParameter.country = "GB";
            sagePayParameter.SchoolName = _appEnvironment.SelectedSchool.SchoolDTO.SchoolName;
            sagePayParameter.CustomerFirstName = _appEnvironment.SelectedUser.UserDTO.FirstName;
            sagePayParameter.CustomerLastName = _appEnvironment.SelectedUser.UserDTO.LastName;
            // Uses the same source as OrderTotalAmount, so the order and the card parameters
            // always carry the same total.
            sagePayParameter.OrderTotalAmount = directCheckout?.TotalAmount ?? shoppingBasket.TotalAmount;

            // OriginURL is the school's base address with /QUALEDOR appended; for example, base
            // address B gives B/QUALEDOR.
            var baseUrl = _baseAddressProvider.GetQUALEDORBaseAddress(selectedAccount.AccountProfile.SchoolId);
            sagePayParameter.OriginURL = $"{baseUrl}/QUALEDOR";

            // Card data
            if (paymentMethod is NewCardPaymentMethod newCard)
            {
                // Only the two card methods set UseNewCard, SaveThisCard and TokenID. Other
                // methods leave these at their defaults.
                sagePayParameter.UseNewCard = true;
                sagePayParameter.SaveThisCard = newCard.ShouldSaveCard;
            }
            else if (paymentMethod is SavedCardPaymentMethod savedCard)
            {
                sagePayParameter.UseNewCard = false;
                sagePayParameter.SaveThisCard = false;
                sagePayParameter.TokenID = savedCard.TokenId;
            }

            // A balance transfer pays from a student's existing balance. The dinner money balance
            // is marked by source -1 with the comment "dinner money". Otherwise the club's ID is
            // the source and the club's name is the comment. Destination and amount are sent as 0.
            if (paymentMethod is BalanceTransferPaymentMethod transferPaymentMethod)
            {
                BRANELORTransferBalanceDTO transferData = new BRANELORTransferBalanceDTO
                {
                    TransferFromStudentID = transferPaymentMethod.StudentId,
                    TransferFromSourceID = transferPaymentMethod.IsDinnerMoneyBalance ? -1 : transferPaymentMethod.ClubId,
                    TransferToStudentID = 0,
                    TransferToDestinationID = 0,
                    TransferAmount = 0,
                    TransferComment = transferPaymentMethod.IsDinnerMoneyBalance? "dinner money" : transferPaymentMethod.ClubName,
                };
                transferData.CurrentUserID = selectedAccount.AccountProfile.UserId;
                transferData.OrderItemID = 0;

                // Overwrites both payment method fields with the transfer method, replacing the
                // Cash value that a direct checkout would otherwise set.
                paymentProcess.order.PaymentMethodID = paymentMethod.PaymentMethodId;
                paymentProcess.order.NewPaymentMethodID = paymentMethod.PaymentMethodId;
                paymentProcess.transferData = transferData;
            }

            paymentProcess.sagePayParameter = sagePayParameter;

            // The stock check runs before submission, so an order with too little stock is never
            // sent. OutOfStockException carries the stock entries that fell short.
            var outOfStockProducts = await GetOutOfStockProducts(paymentProcess);
            if (outOfStockProducts.Any())
            {
                throw new OutOfStockException(outOfStockProducts, "Some products are out of stock");
            }

            // Returns the service response unchanged, and HandleOrderResult interprets its status.
            var paymentResponse = await _ordersDataServices.StartOrderProcessAsync(paymentProcess, null);
            return Tuple.Create(paymentResponse, paymentProcess.sagePayParameter);
        }

        /// <summary>
        /// Returns the stock entries whose available quantity is below the ordered quantity. Any
        /// exception is logged and returns whatever was collected so far, so a failed stock lookup
        /// does not stop checkout. This includes the null OrderItems of a direct checkout, which
        /// makes the Where call throw.
        /// </summary>
        private async Task<IEnumerable<ProductStockDTO>> GetOutOfStockProducts(PaymentProcessDTO paymentProcessObj)
        { 
            List<ProductStockDTO> outOfStockProducts = new List<ProductStockDTO>();
            try
            {
                // Only product items that are not instalments are checked. If there are none, no
                // stock request is made.
                var notCalculatedItemIds = paymentProcessObj.order.OrderItems.Where(i => i.OrderItemTypeID == 3 && i.ProductID > 0 && i.PaymentInstalmentID <= 0).Select(i => i.ProductID).ToList();
                if (notCalculatedItemIds.Count == 0)
                {
                    return outOfStockProducts;
                }
                var itemsStock = await _ordersDataServices.IsItemInStock(notCalculatedItemIds);
                foreach (var stockItem in itemsStock.ProductStockItems)
                {
                    // Matches the first product order item with this product ID, so a second
                    // basket line for the same product is not compared. For example, ordered 3
                    // with 2 available adds the entry, while ordered 2 with 2 available does not.
                    var currOrderItem =
                        paymentProcessObj.order.OrderItems.FirstOrDefault(i => i.OrderItemTypeID == 3 && i.ProductID == stockItem.ProductID);
                    if (currOrderItem != null)
                    {
                        if (currOrderItem.OrderItemQuantity > stockItem.AvailableQuantity)
                        {
                            outOfStockProducts.Add(stockItem);
                        }
                    }
                }

                foreach (var stockItem in itemsStock.ProductVariationStockItems)
                {
                    var currOrderItem =
                        paymentProcessObj.order.OrderItems.FirstOrDefault(i => i.OrderItemTypeID == 3 && i.ProductID == stockItem.ProductID);
                    if (currOrderItem != null)
                    {
                        // A variation entry counts only when its variation ID equals the matched
                        // item's ProductVariantID and the ordered quantity exceeds what is
                        // available.
                        if (currOrderItem.ProductVariantID == stockItem.ProductVariationID && currOrderItem.OrderItemQuantity > stockItem.AvailableQuantity)
                        {
                            outOfStockProducts.Add(stockItem);
                        }
                    }
                }

                return outOfStockProducts;
            }
            catch (Exception ex)
            {
                Log.Logger.Error(ex, "IsItemInStock failed");
                return outOfStockProducts;
            }
        }
    }

    /// <summary>
    /// Thrown for rejected orders. StatusCode holds the service's status code, so callers can tell
    /// rejections apart beyond the message text.
    /// </summary>
    public class CheckoutException : Exception
    {
        public string StatusCode { get; }

        public CheckoutException(string statusCode) : base()
        {
            this.StatusCode = statusCode;
        }

        public CheckoutException(string statusCode, string message) : base(message)
        {
            this.StatusCode = statusCode;
        }

        public CheckoutException(string statusCode, string message, Exception inner) : base(message, inner)
        {
            this.StatusCode = statusCode;
        }
    }
}
