/*
 * Immutable value pairing a basket action type with the shopping basket items it applies to, both
 * set once in the constructor.
 */
using ParentApp.Core.Models.Store;

namespace ParentApp.Core.Environment
{
    public class BasketAction
    {
        public BasketActionType BasketActionType { get; }
        public IEnumerable<ShoppingBasketItem> BasketItems { get; }
        public BasketAction(BasketActionType basketActionType, IEnumerable<ShoppingBasketItem> shoppingBasketItems)
        {
            BasketActionType = basketActionType;
            BasketItems = shoppingBasketItems;
        }
    }
}
