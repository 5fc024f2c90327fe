// Part of the stand-in school server (see Program.cs): request handling shared by every route.

using System.Text.Json.Nodes;

namespace SchoolServer;

/// <summary>
/// Joins repeated slashes in the path (the app joins some routes that start with '/' to its base
/// address), runs one request at a time against the data, checks the bearer token of every /api
/// route that is not marked <see cref="Anonymous"/> (401 without a valid one; see Api.CheckToken), and turns
/// <see cref="HttpError"/> into its status code.
/// </summary>
public sealed class ServerMiddleware(RequestDelegate next, SchoolData data, ILogger<ServerMiddleware> logger)
{
    public async Task InvokeAsync(HttpContext context)
    {
        var path = context.Request.Path.Value ?? "/";
        if (path.Contains("//"))
        {
            while (path.Contains("//")) path = path.Replace("//", "/");
            context.Request.Path = path;
        }

        await data.Gate.WaitAsync();
        try
        {
            await next(context);
        }
        catch (HttpError e)
        {
            context.Response.StatusCode = e.StatusCode;
            await context.Response.WriteAsync(e.Message);
        }
        catch (Exception e)
        {
            logger.LogError(e, "{Method} {Path} failed", context.Request.Method, context.Request.Path);
            context.Response.StatusCode = 500;
            await context.Response.WriteAsync(e.Message);
        }
        finally
        {
            data.Gate.Release();
        }
    }
}

/// <summary>Marks a route that needs no bearer token (the sign-in routes and the card payment page).</summary>
public sealed class Anonymous;

public static class Api
{
    /// <summary>Checks the bearer token; runs after routing so that it can see <see cref="Anonymous"/>.</summary>
    public static async Task CheckToken(HttpContext context, RequestDelegate next)
    {
        var endpoint = context.GetEndpoint();
        if (endpoint == null || endpoint.Metadata.GetMetadata<Anonymous>() != null)
        {
            await next(context);
            return;
        }

        var header = context.Request.Headers.Authorization.ToString();
        var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : "";
        var session = token.Length > 0 ? Data(context).FindSession(token) : null;
        if (session == null)
        {
            context.Response.StatusCode = 401;
            await context.Response.WriteAsync("A valid bearer token is needed");
            return;
        }

        context.Items[typeof(Session)] = session;

        // The linked user the app calls for (X-School-Id, X-User-Id) must be one of the token's.
        var schoolHeader = context.Request.Headers["X-School-Id"].ToString();
        var userHeader = context.Request.Headers["X-User-Id"].ToString();
        if ((schoolHeader.Length > 0 && schoolHeader != session.SchoolId.ToString())
            || (userHeader.Length > 0 && !Contacts(context).Any(c => c.Int("UserID").ToString() == userHeader)))
        {
            context.Response.StatusCode = 403;
            await context.Response.WriteAsync("The linked user is not one of this token's");
            return;
        }

        await next(context);
    }

    public static SchoolData Data(HttpContext context) => context.RequestServices.GetRequiredService<SchoolData>();

    public static Session Session(HttpContext context) => (Session)context.Items[typeof(Session)]!;

    public static JsonObject Account(HttpContext context) => Data(context).Account(Session(context).Email)!;

    /// <summary>The signed-in account's contacts (linked users) at the school of the token.</summary>
    public static IEnumerable<JsonObject> Contacts(HttpContext context)
    {
        var session = Session(context);
        return Data(context).ContactsOf(Account(context)).Where(c => c.Int("SchoolID") == session.SchoolId);
    }

    /// <summary>One of the signed-in account's contacts; 403 for anybody else's.</summary>
    public static JsonObject Contact(HttpContext context, int contactId) =>
        Contacts(context).FirstOrDefault(c => c.Int("UserID") == contactId) ?? throw new HttpError(403, $"Contact {contactId} is not linked to this sign-in");

    /// <summary>A child of one of the signed-in account's contacts; 403 for any other child.</summary>
    public static JsonObject Student(HttpContext context, int studentId)
    {
        if (!Contacts(context).Any(c => c.Ints("Students").Contains(studentId)))
            throw new HttpError(403, $"Student {studentId} is not linked to this sign-in");
        return Data(context).Student(studentId);
    }

    /// <summary>The ids of all children the signed-in account can see.</summary>
    public static HashSet<int> StudentIds(HttpContext context) => Contacts(context).SelectMany(c => c.Ints("Students")).ToHashSet();

    public static JsonObject School(HttpContext context) => Data(context).School(Session(context).SchoolId)!;
}
