/*
 * Pushes a ContentPageBase bound to a counting page model onto the shared test Shell and then pops
 * it. Appearing must call InitializeAsync once, and leaving must call StopAsync once without
 * initializing again. It joins the framework collection because the Shell and its navigation are
 * global.
 */
using AppFramework.Core.PageModels.Base;
using AppFramework.Pages.Base;

namespace ParentApp.Tests.Framework;

[Collection(FrameworkTestApp.Collection)]
public class ContentPageBaseTests
{
    [Fact]
    public async Task Appearing_initializes_the_page_model_once_and_leaving_stops_it()
    {
        var shell = FrameworkTestApp.Shell;
        var pageModel = new CountingPageModel();
        var page = new ContentPageBase { BindingContext = pageModel };

        await shell.Navigation.PushAsync(page);

        Assert.Equal(1, pageModel.InitializeCount);
        Assert.True(pageModel.IsInitialized);
        Assert.Equal(0, pageModel.StopCount);

        await shell.Navigation.PopAsync();

        Assert.Equal(1, pageModel.InitializeCount);
        Assert.Equal(1, pageModel.StopCount);
    }

    /// <summary>
    /// The overrides call the base so its own handling still runs. IsInitialized is never set here,
    /// yet is expected true after the push.
    /// </summary>
    private sealed class CountingPageModel : PageModelBase
    {
        public int InitializeCount { get; private set; }

        public int StopCount { get; private set; }

        public override Task InitializeAsync()
        {
            InitializeCount++;
            return base.InitializeAsync();
        }

        public override Task StopAsync()
        {
            StopCount++;
            return base.StopAsync();
        }
    }
}
