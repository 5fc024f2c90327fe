/*
 * Loads the page's XAML, gives the contactNumber control a formatting model with an empty
 * text-color setting, then binds the page to Pager.
 */
using System;
using System.Globalization;
using AppFramework.Pages.Base;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class ContactDataFormPage : ContentPageBase
{
    public ContactDataFormPage()
    {
        InitializeComponent();
        
        // Runs after InitializeComponent, which creates contactNumber from the XAML; before that
        // call the field is null.
        contactNumber.Formatting = new AppFramework.Core.Models.Controls.FormattingModel()
        {
            TextColorFormatting = new()
            {
            }
        }; 
        
        BindingContext = Pager;
    }
}
