/*
 * Where an order was created, web or app, with fixed values 1 and 2.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR.Orders
{
    public enum BRANELOROrderCreatedViaDTO
    {
        QUALEDOR_Web = 1,
        QUALEDOR_App = 2
    }
}
