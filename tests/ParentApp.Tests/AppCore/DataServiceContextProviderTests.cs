/*
 * Checks that studentId 0 yields school "1", contact 10, student 100 and token-1 for linked user
 * 10 from the signed-in parent, and that a given studentId of 200 is kept.
 */
namespace ParentApp.Tests.AppCore;

public class DataServiceContextProviderTests
{
    [Fact]
    public async Task ContextFallsBackToTheSelectedAccountAndItsStudent()
    {
        using var parent = new SignedInParent();

        var context = await parent.ContextProvider.GetContextAsync(studentId: 0);
        var forOtherChild = await parent.ContextProvider.GetContextAsync(studentId: 200);

        Assert.Equal("1", context.SchoolId);
        Assert.Equal(10, context.ContactId);
        Assert.Equal(100, context.StudentId);
        Assert.Equal("token-1", context.ServiceToken.AccessToken.Token);
        Assert.Equal(10, context.ServiceToken.LinkedUser.UserId);
        Assert.Equal(200, forOtherChild.StudentId);
    }
}
