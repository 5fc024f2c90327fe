using AppFramework.Pages.Base;
using ParentApp.Core.Models.WebServices.Diary;
using ParentApp.Core.PageModels.Tabs.Modules.ParentsEvening;
using ParentApp.Pages.Tabs.Modules.ParentsEvening;

namespace ParentApp.Pages.Tabs.Modules.ParentsEvening;

public partial class ParentsEveningBookingsPage : ContentPageBase
{
}
