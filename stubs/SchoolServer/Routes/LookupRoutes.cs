// Part of the stand-in school server (see Program.cs): the lists the data collection forms pick
// from, and the address finder.

using System.Text.Json.Nodes;

namespace SchoolServer.Routes;

public static class LookupRoutes
{
    public static void Map(WebApplication app)
    {
        app.MapGet("api/v1/lookup/studentlookup", (HttpContext context) => Json.Answer(Json.Obj(
            ("CountryOfBirth", List(context, "CountryOfBirth")), ("Languages", List(context, "Languages")), ("LanguageTypes", List(context, "LanguageTypes")),
            ("ReligiousAffiliations", List(context, "ReligiousAffiliations")), ("Ethnicities", List(context, "Ethnicities")),
            ("RefugeeAsylumSeekerTypes", List(context, "RefugeeAsylumSeekerTypes")), ("GypsyCodes", List(context, "GypsyCodes")),
            ("Nationalities", List(context, "Nationalities")), ("ServiceChildrenInEducation", List(context, "ServiceChildrenInEducation")))));

        app.MapGet("api/v1/lookup/medicallookup", (HttpContext context) => Json.Answer(Json.Obj(
            ("BloodGroups", List(context, "BloodGroups")), ("Surgeries", List(context, "Surgeries")), ("MedicalConditions", List(context, "MedicalConditions")),
            ("Disabilities", List(context, "Disabilities")), ("ParamedicalSupportTypes", List(context, "ParamedicalSupportTypes")))));

        foreach (var (route, list) in new[] { ("schools", "PreviousSchools"), ("prefixes", "Prefixes"), ("relationtypes", "RelationTypes"),
                     ("formsofwrittencontact", "FormsOfWrittenContact"), ("telephonetypes", "TelephoneTypes"), ("emailtypes", "EmailTypes"),
                     ("addresstypes", "AddressTypes"), ("countries", "Countries") })
            app.MapGet("api/v1/lookup/" + route, (HttpContext context) => Json.Answer(Json.Obj(("Table", List(context, list)))));

        // All languages, and (Table1) the languages the school writes to parents in.
        app.MapGet("api/v1/lookup/languages", (HttpContext context) =>
            Json.Answer(Json.Obj(("Table", List(context, "Languages")), ("Table1", List(context, "CommunicationLanguages")))));

        // The addresses at a post code, matched without spaces or case ("bs94qj" finds "BS9 4QJ").
        app.MapGet("api/v1/lookup/addressByPostCode/{postcode}", (HttpContext context, string postcode) =>
        {
            static string Key(string s) => new string(s.Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
            return Json.AnswerList(Api.Data(context).Rows("PostCodeAddresses").Where(a => Key(a.Str("PostCode")) == Key(postcode)));
        });
    }

    private static JsonNode List(HttpContext context, string name) => Api.Data(context).Root["Lookups"]![name]!.DeepClone();
}
