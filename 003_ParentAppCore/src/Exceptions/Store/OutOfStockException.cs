/*
 * Exception that carries the products found out of stock, so a handler can read them alongside the
 * usual message and inner exception.
 */
using System;
using System.Collections.Generic;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;

namespace ParentApp.Core.Exceptions.Store
{
    public class OutOfStockException : Exception
    {
        /// <summary>
        /// Holds the exact sequence passed in; no constructor checks it, so it can be null.
        /// </summary>
        public IEnumerable<ProductStockDTO> OutOfStockProducts { get; }

        public OutOfStockException(IEnumerable<ProductStockDTO> outOfStockProducts)
        {
            OutOfStockProducts = outOfStockProducts;
        }

        public OutOfStockException(IEnumerable<ProductStockDTO> outOfStockProducts, string message) : base(message)
        {
            OutOfStockProducts = outOfStockProducts;
        }

        public OutOfStockException(IEnumerable<ProductStockDTO> outOfStockProducts, string message, Exception inner) : base(message, inner)
        {
            OutOfStockProducts = outOfStockProducts;
        }
    }
}
