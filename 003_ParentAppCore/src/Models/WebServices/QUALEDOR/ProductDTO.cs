/*
 * Describes one purchasable product as it arrives in JSON. Its fields cover price range, deposit
 * and instalments, display window, consent and per-student limit.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace ParentApp.Core.Models.WebServices.QUALEDOR
{
    public class ProductDTO
    {
        public int ProductID { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public int ProductCategoryID { get; set; }

        public string ProductCategoryName { get; set; }

        public string ProductDescription { get; set; }
        public int PriceOption { get; set; }
        public decimal PriceOptionMin { get; set; }
        public decimal PriceOptionMax { get; set; }
        /// <summary>
        /// Deposit and NumberOfInstalments are nullable, so JSON without them leaves them null
        /// rather than zero.
        /// </summary>
        public decimal? Deposit { get; set; }
        public int? NumberOfInstalments { get; set; }
        public string ProductVariationPricing { get; set; }
        public bool IsPartPay { get; set; }

        /// <summary>
        /// With Populate, a missing IsOfflinePaymentEnabled in the JSON is set to the default
        /// false. With NullValueHandling.Ignore, an explicit null is skipped rather than failing to
        /// convert into a bool.
        /// </summary>
        [DefaultValue(false)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate, NullValueHandling = NullValueHandling.Ignore)]
        public bool IsOfflinePaymentEnabled { get; set; }
        public bool HasVariations { get; set; }

        /// <summary>
        /// This can either be the product variation max quantity (usually printed letters) 
        /// or the product available quantity
        /// </summary>
        public int AvailableQuantity { get; set; }

        public bool RequiresParentalResponsibility { get; set; }
        /// <summary>
        /// Both display dates are nullable; a null means the JSON gave no bound on that side.
        /// </summary>
        public DateTime? DisplayStartDate { get; set; }
        public DateTime? DisplayEndDate { get; set; }

        public bool ConsentRequired { get; set; }
        public string ConsentMessage { get; set; }
        /// <summary>
        /// The JSON key is "PerStudentLimit", but the value is exposed in code as AccountLimit.
        /// </summary>
        [JsonProperty("PerStudentLimit")]
        public int AccountLimit { get; set; }
    }
}
