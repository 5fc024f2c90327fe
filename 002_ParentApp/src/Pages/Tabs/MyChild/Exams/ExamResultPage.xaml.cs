/*
 * Builds the XAML-defined page and binds it to the page model the caller supplies.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.MyChild.Exams;

namespace ParentApp.Pages.Tabs.MyChild.Exams;

public partial class ExamResultPage : ContentPageBase
{
    public ExamResultPage( ExamResultPageModel pageModel )
    {
        InitializeComponent();
        
        // Set after InitializeComponent, so bindings declared in XAML resolve against this model.
        BindingContext = pageModel;
    }
}
