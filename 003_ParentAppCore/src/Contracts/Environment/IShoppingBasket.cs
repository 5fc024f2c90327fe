/*
 * Defines the shared basket that holds products, club and trip reservations, dinner money,
 * wraparound care balances and installment payments for students before checkout. Items sit in the
 * observable BasketItems collection, and TotalAmount exposes a decimal total. Each kind of item
 * has an in-basket check and an add method; some kinds also have get or update methods, and each
 * is identified by the student plus that item's own keys.
 */
using System.Collections.ObjectModel;
using ParentApp.Core.Models.ClubTrip;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;

namespace ParentApp.Core.Contracts.Environment
{
    public interface IShoppingBasket
    {
        ObservableCollection<ShoppingBasketItem> BasketItems { get; }
        decimal TotalAmount { get; }
        /// <summary>
        /// Products are identified by product, variation and student; CanAddProduct,
        /// HasAccountLimitReached and HasMaximumAvailableQuantityReached let a caller test limits
        /// before adding.
        /// </summary>
        void AddOrIncrementProduct(QUALEDORProduct product, ProductVariationDTO productVariation, PaymentOptionSelection paymentOptionSelection, Student student);
        void AddProduct(QUALEDORProduct product, ProductVariationDTO productVariation, PaymentOptionSelection paymentOptionSelection, Student student);
        bool IsProductInBasket(QUALEDORProduct product, ProductVariationDTO productVariation, Student student);
        bool CanAddProduct(QUALEDORProduct product, ProductVariationDTO productVariation, PaymentOptionSelection paymentOptionSelection, Student student);
        ProductBasketItem GetProductBasketItem(QUALEDORProduct product, ProductVariationDTO productVariation, Student student);
        /// <summary>
        /// Quantity changes take a ProductBasketItem, the type GetProductBasketItem returns for a
        /// product, variation and student.
        /// </summary>
        void IncrementProductQuantity(ProductBasketItem productBasketItem);
        void DecrementProductQuantity(ProductBasketItem productBasketItem);
        bool HasAccountLimitReached(QUALEDORProduct product, Student student);
        bool HasMaximumAvailableQuantityReached(QUALEDORProduct product, ProductVariationDTO productVariation, Student student);
        /// <summary>
        /// Wraparound care payments are identified by an outstanding balance plus student, and
        /// their decimal amount can be changed later through UpdateWraparoundCarePaymentAmount.
        /// </summary>
        bool IsWraparoundCarePaymentInBasket(OutstandingBalanceDTO outstandingBalance, Student student);
        WraparoundCareBalanceBasketItem GetWraparoundCareBalanceBasketItem(OutstandingBalanceDTO outstandingBalance, Student student);
        void AddWraparoundCarePayment(OutstandingBalanceDTO outstandingBalance, decimal amount, Student student);
        void UpdateWraparoundCarePaymentAmount(OutstandingBalanceDTO outstandingBalance, decimal amount, Student student);
        /// <summary>
        /// Dinner money is identified by student alone, with no product or balance key.
        /// </summary>
        bool IsDinnerMoneyInBasket(Student student);
        DinnerMoneyBasketItem GetDinnerMoneyBasketItem(Student student);
        void AddDinnerMoney(decimal amount, Student student);
        void UpdateDinnerMoneyAmount(decimal amount, Student student);
        bool IsClubTripInBasket(int clubId, Student student);
        /// <summary>
        /// A club or trip entry carries its expirationTime and reservationId as ints alongside the
        /// club details; IsClubTripInBasket looks it up by club id and student.
        /// </summary>
        void AddClubTrip(QUALEDORAvailableClub availableClub, QUALEDORClubInformationDTO clubInfo, PaymentOptionSelection paymentOptionSelection, int expirationTime, int reservationId, Student student);
        void RemoveBasketItem(ShoppingBasketItem basketItem);
        /// <summary>
        /// RemoveBasketItem drops a single item, while EmptyBasket clears all of them.
        /// </summary>
        void EmptyBasket();
        bool IsInstallmentPaymentInBasket(OutstandingInstallment outstandingInstallment, OutstandingInstallmentItem outstandingInstallmentItem, Student student);
        /// <summary>
        /// Installments can be added in full or part-paid with an explicit decimal amount.
        /// </summary>
        void AddInstallmentPayment(OutstandingInstallment outstandingInstallment, OutstandingInstallmentItem outstandingInstallmentItem, Student student);
        void AddPartPayInstallmentPayment(OutstandingInstallment outstandingInstallment, OutstandingInstallmentItem outstandingInstallmentItem, decimal amount, Student student);
    }
}
