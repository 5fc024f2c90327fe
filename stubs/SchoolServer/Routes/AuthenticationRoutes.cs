// Part of the stand-in school server (see Program.cs): the directory (linked schools, password
// hash, a school's base address) and the access token, as AppFramework.Core's AuthenticationService
// and BaseAddressStore call them (routes listed at the top of AuthenticationService). This server is
// both the directory and the school server.

using System.Text.Json.Nodes;

namespace SchoolServer.Routes;

public static class AuthenticationRoutes
{
    public static void Map(WebApplication app)
    {
        // The schools an email is linked to: [4021]
        app.MapGet("api/v1/directory/linkedSchools", (HttpContext context, string email) =>
        {
            var data = Api.Data(context);
            var account = data.Account(email);
            var schools = account == null ? new List<int>() : data.ContactsOf(account).Select(c => c.Int("SchoolID")).Distinct().ToList();
            return Json.AnswerList(schools.Select(s => (JsonNode)s));
        }).WithMetadata(new Anonymous());

        // The hash of a password as the servers keep and compare it.
        app.MapPost("api/v1/directory/hashPassword", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            return Json.AnswerString(SchoolData.HashPassword(body.Str("password")));
        }).WithMetadata(new Anonymous());

        // The base address of a school's server: this server for the schools in its data; 404 for any other.
        app.MapGet("api/v1/directory/schools/{schoolId:int}/baseAddress", (HttpContext context, int schoolId, string? userType) =>
        {
            if (Api.Data(context).School(schoolId) == null) throw new HttpError(404, $"School {schoolId} is not served here");
            return Json.AnswerString(OwnAddress(context));
        }).WithMetadata(new Anonymous());

        // Signs in: checks the password (the app sends its hash) and answers a token with the
        // account's users (contacts) at the school; 401 for a wrong email or password.
        app.MapPost("api/v1/authentication/token", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            var data = Api.Data(context);
            var account = data.Account(body.Str("username") ?? "");
            var password = body.Str("password") ?? "";
            var stored = account.Str("Password") ?? "";
            var isRight = account != null && (body.Bool("isPasswordHashed") ? password == SchoolData.HashPassword(stored) : password == stored);
            if (!isRight)
                throw new HttpError(401, "The email or password is not right");

            var schoolId = body.Int("schoolId");
            if (data.School(schoolId) == null)
                throw new HttpError(404, $"School {schoolId} is not served here");

            var session = data.StartSession(account!, schoolId);
            var linkedUsers = data.ContactsOf(account!).Where(c => c.Int("SchoolID") == schoolId)
                .Select(c => (JsonNode)Json.Obj(("schoolId", schoolId), ("userId", c.Int("UserID"))));
            return Json.Answer(Json.Obj(
                ("token", session.Token),
                ("expiresIn", (int)(session.ExpiresAt - DateTimeOffset.UtcNow).TotalSeconds),
                ("linkedUsers", linkedUsers.ToJsonArray())));
        }).WithMetadata(new Anonymous());
    }

    /// <summary>The address the app reached this server at, e.g. http://127.0.0.1:5080</summary>
    public static string OwnAddress(HttpContext context) => $"{context.Request.Scheme}://{context.Request.Host}";
}
