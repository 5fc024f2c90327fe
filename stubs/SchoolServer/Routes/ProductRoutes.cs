// Part of the stand-in school server (see Program.cs): the school shop — products for a child,
// their images, variations and stock.

using System.Text.Json.Nodes;

namespace SchoolServer.Routes;

public static class ProductRoutes
{
    /// <summary>The quantity answered for stock that is not counted.</summary>
    public const int Uncounted = 9999;

    public static void Map(WebApplication app)
    {
        // Categories (Table) and the products on sale to the child (Table1), as one JSON text.
        app.MapGet("api/v1/qualedor/products/findProductCatalogue/{contactId:int}/{studentId:int}", (HttpContext context, int contactId, int studentId) =>
        {
            Api.Contact(context, contactId);
            var student = Api.Student(context, studentId);
            var data = Api.Data(context);
            var products = data.Rows("Products").Where(p => OnSale(data, p, student)).ToList();
            var categories = data.Rows("ProductCategories").Select(c =>
            {
                var row = c.Copy();
                row["ProductCount"] = products.Count(p => p.Int("ProductCategoryID") == c.Int("ProductCategoryID"));
                return (JsonNode)row;
            });
            return Json.Answer(Json.Obj(("Table", categories.ToJsonArray()), ("Table1", products.Select(p => (JsonNode)Product(data, p)).ToJsonArray())));
        });

        // The product's picture, or null when it has none.
        app.MapGet("api/v1/qualedor/products/image/{productId:int}", (HttpContext context, int productId) =>
        {
            var image = Api.Data(context).Get("Products", "ProductID", productId).Str("Image");
            return image == null ? Json.Answer(null) : Json.AnswerString(Files.DataUrl(image));
        });

        app.MapPost("api/v1/qualedor/products/getProductVariations/{productId:int}/variations/{studentId:int}", (HttpContext context, int productId, int studentId) =>
        {
            Api.Student(context, studentId);
            var data = Api.Data(context);
            var product = data.Get("Products", "ProductID", productId);
            var ordered = OrderedVariations(data, studentId);
            return Json.Answer(Json.Obj(("ProductVariations", product.Array("Variations").OfType<JsonObject>().Select(v =>
            {
                var row = v.Without("Stock");
                row["Quantity"] = v["Stock"] == null ? Uncounted : v.Int("Stock");
                row["HasOrder"] = ordered.Contains(v.Int("ProductVariationID"));
                row["PriceDescription"] = $"£{v.Dec("Price"):0.00}";
                return (JsonNode)row;
            }).ToJsonArray())));
        });

        // The stock of the products asked about, and of each of their variations.
        app.MapPost("api/v1/qualedor/orders/isItemInStock", async (HttpContext context) =>
        {
            var body = await Json.ReadBody(context) as JsonArray ?? throw new HttpError(400, "A list of products is needed");
            var data = Api.Data(context);
            var products = body.Select(i => i.Int("orderItemProductID")).Distinct().Select(id => data.Get("Products", "ProductID", id)).ToList();
            return Json.Answer(Json.Obj(
                ("ProductStockItems", products.Where(p => p.Array("Variations").Count == 0)
                    .Select(p => (JsonNode)Json.Obj(("ProductID", p.Int("ProductID")), ("ProductVariationID", 0), ("AvailableQuantity", Stock(p)))).ToJsonArray()),
                ("ProductVariationStockItems", products.SelectMany(p => p.Array("Variations").OfType<JsonObject>()
                    .Select(v => (JsonNode)Json.Obj(("ProductID", p.Int("ProductID")), ("ProductVariationID", v.Int("ProductVariationID")), ("AvailableQuantity", Stock(v))))).ToJsonArray())));
        });
    }

    /// <summary>Stock left: a number, or <see cref="Uncounted"/>.</summary>
    public static int Stock(JsonObject productOrVariation) => productOrVariation["Stock"] == null ? Uncounted : productOrVariation.Int("Stock");

    /// <summary>On sale to the child: its year group, within the display dates, and in stock (a product with variations while any is).</summary>
    private static bool OnSale(SchoolData data, JsonObject product, JsonObject student)
    {
        var now = data.Now;
        var inStock = product.Array("Variations").Count > 0 ? product.Array("Variations").OfType<JsonObject>().Any(v => Stock(v) > 0) : Stock(product) > 0;
        return SchoolRoutes.ForYearGroup(product, student.Int("YearGroupID")) && inStock
            && (product.DateOrNull("DisplayStartDate") ?? DateTime.MinValue) <= now && now <= (product.DateOrNull("DisplayEndDate") ?? DateTime.MaxValue);
    }

    private static JsonObject Product(SchoolData data, JsonObject p)
    {
        var row = p.Without("Stock", "Variations", "Image", "YearGroups");
        var variations = p.Array("Variations").OfType<JsonObject>().ToList();
        row["ProductCategoryName"] = data.Get("ProductCategories", "ProductCategoryID", p.Int("ProductCategoryID")).Str("ProductCategoryName");
        row["HasVariations"] = variations.Count > 0;
        row["AvailableQuantity"] = p["Stock"] == null ? 0 : p.Int("Stock");
        row["ProductVariationPricing"] = variations.Count == 0 ? "" : variations.Min(v => v.Dec("Price")) == variations.Max(v => v.Dec("Price"))
            ? $"£{variations[0].Dec("Price"):0.00}" : $"£{variations.Min(v => v.Dec("Price")):0.00} - £{variations.Max(v => v.Dec("Price")):0.00}";
        return row;
    }

    private static HashSet<int> OrderedVariations(SchoolData data, int studentId) =>
        data.Rows("Orders").SelectMany(o => o.Array("Items").OfType<JsonObject>())
            .Where(i => i.Int("PersonID") == studentId && i.Int("ProductVariantID") > 0).Select(i => i.Int("ProductVariantID")).ToHashSet();
}
