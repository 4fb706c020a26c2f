/*
 * Renders the Home page once as a signed-in user and once with no user, and checks that the title
 * shows only the user's name when signed in and that only the `.liff-login` overlay shows when
 * signed out.
 */
using Bunit;
using FenreTix.Pages;

namespace FenreTix.Tests;

public class StartTests
{
    [Fact]
    public void HomeShowsTheSignedInUsersName()
    {
        using var app = new TestApp();
        var cut = app.As("สมชาย").RenderPage<Home>();

        cut.WaitForAssertion(() => Assert.Equal("สมชาย", cut.Find(".title").TextContent), TimeSpan.FromSeconds(10));
        Assert.Empty(cut.FindAll(".liff-login"));
    }

    [Fact]
    public void SignedOutUserGetsTheLoginOverlay()
    {
        using var app = new TestApp();
        var cut = app.As(null).RenderPage<Home>();

        cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".liff-login")), TimeSpan.FromSeconds(10));
        Assert.Empty(cut.FindAll(".title"));
    }
}
