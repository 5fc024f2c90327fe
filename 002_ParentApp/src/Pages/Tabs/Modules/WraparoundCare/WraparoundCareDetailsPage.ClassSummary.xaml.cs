using AppFramework.Pages.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.PageModels.Tabs.Modules.WraparoundCare;

namespace ParentApp.Pages.Tabs.Modules.WraparoundCare;

/// <summary>
///     Page for displaying wraparound events.
/// </summary>
public partial class WraparoundCareDetailsPage : ContentPageBase;
