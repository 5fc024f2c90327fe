using System.Windows.Input;
using AppFramework.Core.PageModels.Base;
using AppFramework.Helpers;
using Serilog;

namespace AppFramework.Pages.Base;

/// <summary>
/// Base of the app's pages. Pages set their page model as BindingContext; this page drives the
/// model's life, since nothing else does: every time the page appears it runs the model's
/// InitializeAsyncCommand (InitializeAsync, then IsInitialized), and when the page goes away it
/// calls StopAsync. The title area shows NavTitleViewTemplate: a back button, the page's Title and
/// its ToolbarView.
/// </summary>
public class ContentPageBase : ContentPage, IQueryAttributable
{
    public static readonly BindableProperty ToolbarViewProperty = BindableProperty.Create(
        nameof(ToolbarView), typeof(View), typeof(ContentPageBase));

    /// <summary>
    /// The view shown at the right of the title area.
    /// </summary>
    public View ToolbarView
    {
        get => (View)GetValue(ToolbarViewProperty);
        set => SetValue(ToolbarViewProperty, value);
    }

    public static readonly BindableProperty IsBackButtonVisibleProperty = BindableProperty.Create(
        nameof(IsBackButtonVisible), typeof(bool), typeof(ContentPageBase), true);

    public bool IsBackButtonVisible
    {
        get => (bool)GetValue(IsBackButtonVisibleProperty);
        set => SetValue(IsBackButtonVisibleProperty, value);
    }

    public static readonly BindableProperty BackCommandProperty = BindableProperty.Create(
        nameof(BackCommand), typeof(ICommand), typeof(ContentPageBase));

    /// <summary>
    /// Run by the title area's back button instead of going back one page, when set.
    /// </summary>
    public ICommand BackCommand
    {
        get => (ICommand)GetValue(BackCommandProperty);
        set => SetValue(BackCommandProperty, value);
    }

    /// <summary>
    /// The command of the title area's back button (NavTitleViewTemplate binds it).
    /// </summary>
    public ICommand NavigateBackCommand { get; }

    protected ILogger Logger { get; }

    public ContentPageBase()
    {
        Logger = Log.Logger.ForContext(GetType());
        NavigateBackCommand = new Command(async () =>
        {
            if (BackCommand != null)
            {
                BackCommand.Execute(null);
                return;
            }

            await Shell.Current.GoToAsync("..");
        });

        // The template's back button replaces Shell's own, so Shell's is hidden.
        Shell.SetBackButtonBehavior(this, new BackButtonBehavior { IsVisible = false });
        Shell.SetTitleView(this, new ContentView
        {
            ControlTemplate = ResourceHelper.FindResource<ControlTemplate>("NavTitleViewTemplate"),
            BindingContext = this
        });
    }

    /// <summary>
    /// Shell hands the navigation parameters to the page and then to its BindingContext, so the page
    /// model gets them through its own ApplyQueryAttributes; pages override this to read them too.
    /// </summary>
    public virtual void ApplyQueryAttributes(IDictionary<string, object> query)
    {
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        if (BindingContext is not PageModelBase pageModel)
        {
            return;
        }

        try
        {
            await pageModel.InitializeAsyncCommand.ExecuteAsync(null);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "InitializeAsync failed");
        }
    }

    protected override async void OnDisappearing()
    {
        base.OnDisappearing();

        if (BindingContext is not PageModelBase pageModel)
        {
            return;
        }

        try
        {
            await pageModel.StopAsync();
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "StopAsync failed");
        }
    }
}
