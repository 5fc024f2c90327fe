/*
 * Checks that getting tokens keeps only schools that have an address and at least one linked user.
 * School 2 has no baseAddress route, so the loopback server returns 404 for it. School 3 answers
 * with an empty LinkedUsers list. One token is left, for school 1. The directory's hash replaces
 * the password's value and marks it hashed, and school 1's token request sends that hash.
 */
using ParentApp.Core.Models.Environment;

namespace ParentApp.Tests.AppCore;

public class AccessTokenProviderTests
{
    [Fact]
    public async Task SignInSkipsSchoolsWithNoAddressOrNoLinkedUsers()
    {
        using var parent = new SignedInParent();
        var server = parent.Server;
        server.Answer("GET", "/directory/api/v1/directory/linkedSchools", "[1,2,3]");
        server.Answer("POST", "/directory/api/v1/directory/hashPassword", "\"hashed-secret\"");
        // School 2 has no address in the directory (404); school 3 knows the parent but links no user.
        server.Answer("GET", "/directory/api/v1/directory/schools/3/baseAddress", $"\"{server.Address}/school3\"");
        server.Answer("POST", "/school3/api/v1/authentication/token", "{\"Token\":\"token-3\",\"ExpiresIn\":3600,\"LinkedUsers\":[]}");
        var password = new BRANELORPassword("secret", false);

        var tokens = await parent.AccessTokenProvider.GetAccessTokensAsync("parent@example.org", password);

        var token = Assert.Single(tokens);
        Assert.Equal($"{server.Address}/school1", token.BaseUrl);
        Assert.Equal("hashed-secret", password.Value);
        Assert.True(password.IsPasswordHashed);
        Assert.Contains(server.Requests, r => r.Path == "/school1/api/v1/authentication/token" && r.Body.Contains("\"password\":\"hashed-secret\""));
    }
}
