/*
 * Binds the page to its page model and, through the default messenger, waits for a string message
 * that asks for an in-app store review. On that message it requests the review, turns the plugin's
 * result into the environment's review status, and logs an app event with the final status. Taps
 * on a module pass the tapped item to the page model's command.
 */
using CommunityToolkit.Mvvm.Messaging;
using AppFramework.Core.Constants;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Environment;
using AppFramework.Pages.Base;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.PageModels.Tabs.MyChild;
using Plugin.StoreReview;

namespace ParentApp.Pages.Tabs.MyChild;

public partial class MyChildPage : ContentPageBase
{
    private readonly IAppEnvironment _appEnvironment;

    public MyChildPage(MyChildPageModel pageModel, IAppEnvironment appEnvironment)
    {
        _appEnvironment = appEnvironment;

        InitializeComponent();

        BindingContext = pageModel;

        WeakReferenceMessenger.Default.Register<MyChildPage, string>(this, async (recipient, message) =>
        {
            // Any string sent on the default messenger reaches this handler, but only this exact
            // text starts a review.
            if (message == "DisplayAppReviewDialog")
            {
                // Starts as Unknown so the log in the finally block still has a value if
                // RequestReview throws.
                var reviewStatus = ReviewStatus.Unknown;
                try
                {
                    reviewStatus = await CrossStoreReview.Current.RequestReview(false);

                    switch (reviewStatus)
                    {
                        case ReviewStatus.Succeeded:
                            _appEnvironment.ProcessAppStoreReviewResult(AppStoreReviewStatus.Succeeded);
                            break;

                        case ReviewStatus.NetworkError:
                            _appEnvironment.ProcessAppStoreReviewResult(AppStoreReviewStatus.NetworkError);
                            break;

                        // Any result other than Succeeded or NetworkError is reported as Error.
                        default:
                            _appEnvironment.ProcessAppStoreReviewResult(AppStoreReviewStatus.Error);
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e, "DisplayAppReviewDialog failed");
                }
                finally
                {
                    Logger.AppEvent(AppEvent.DisplayStoreReviewDialog, "").ForContext("ReviewStatus", reviewStatus.ToString()).Information("App Review Dialog Displayed and result is {ReviewStatus}");
                }
            }
        });
    }

    private async void TapGestureRecognizer_OnTapped(object sender, TappedEventArgs e)
    {
        // Returns without doing anything if the binding context is not this page's model.
        if (BindingContext is not MyChildPageModel pageModel)
        {
            return;
        }

        // Taps whose parameter is not an AppModule are ignored.
        if (e.Parameter is AppModule model)
            await pageModel.ModuleTappedCommand.ExecuteAsync(model);
    }
}
