/*
 * Declares a page model that adds no properties, commands or state to PageModelBase, so everything
 * it exposes comes from the base class.
 */
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui;
using Microsoft.Maui.Accessibility;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Store;
using ParentApp.Core.Models.Store;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace ParentApp.Core.PageModels.Tabs.Store;

public class CardSecurityPageModel : PageModelBase
{
    /// <summary>
    /// The constructor takes no parameters, so the model can be created without any services being
    /// supplied.
    /// </summary>
    public CardSecurityPageModel()
    {
    }
}
