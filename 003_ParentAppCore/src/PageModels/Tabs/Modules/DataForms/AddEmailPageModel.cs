/*
 * Backs a page that adds a new email to a data collection form or edits one already on it.
 * ApplyQueryAttributes must run first to supply the form and, for an edit, the existing email,
 * which InitializeAsync copies into the entry and the type picker. Saving validates, adds or
 * updates the email on the form, sends emails for forms that are not admissions, and closes the
 * page. On failure it shows an alert and keeps the page open.
 */
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;
using ParentApp.Core.Models.WebServices.Framework.Lookup;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using AppFramework.Core.PageModels.Decorators;
using System.Runtime.CompilerServices;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms;

[AddINotifyPropertyChangedInterface]
public partial class AddEmailPageModel : PageModelBase
{
    public AddEmailPageModel(IPageService pageService, IDataCollectionManager dataCollectionManager)
	{
        _pageService = pageService;
		_dataCollectionManager = dataCollectionManager;
	}

    #region Properties

    private readonly IPageService _pageService;
    private readonly IDataCollectionManager _dataCollectionManager;
    private StudentEmailDTO _selectedEmail;

    public DataCollectionForm Form { get; set; }

	public string Email { get; set; }

	public EmailTypeDTO SelectedEmailType { get; set; }

	public InputState EmailTypeInputState { get; set; }

	public InputState EmailInputState { get; set; }

    #endregion

    #region Overrides / Events

    /// <summary>
    /// Indexing "Form" throws KeyNotFoundException if that entry is absent; without an "email"
    /// entry the page adds a new email.
    /// </summary>
    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        Form = (DataCollectionForm)query["Form"];
        if (query.ContainsKey("email"))
            _selectedEmail = (StudentEmailDTO)query["email"];
    }

    public override Task InitializeAsync()
    {
        if (_selectedEmail is not null)
        {
            Email = _selectedEmail.Email.Address;
            // If the stored type ID is not in Form.EmailTypes, this is null and saving flags the
            // type field until one is picked.
            SelectedEmailType = Form.EmailTypes.FirstOrDefault(t => t.EmailTypeID == _selectedEmail.EmailType);
        }
        return Task.CompletedTask;
    }
    #endregion

    #region Commands

    [RelayCommand]
	private async Task SaveChangesAsync()
	{
		try
		{
            var validForm = ValidateForm();
            if (!validForm) return;

            // _selectedEmail decides between add and edit: null adds a new entry, otherwise the
            // existing one is updated with the entered values.
            if (_selectedEmail is null)
            {
                Form.AddEmail(Email, SelectedEmailType);
            }
            else 
            {
                Form.UpdateEmail(_selectedEmail, Email, SelectedEmailType);
            }
            if (!Form.IsAdmission)
            {
                await IsBusyFor(async () =>
                {
                    await _dataCollectionManager.SaveEmailsAsync(Form);
                });
            }

            await _pageService.PopAsync();
        }
		catch (Exception e)
		{
			LogException(e);
			// A new email that the school did not take comes off the form again, so that saving
			// again adds it once.
			if (_selectedEmail is null && !Form.IsAdmission)
				Form.DeleteEmail(Form.Person.Emails.Last());
			await _pageService.DisplayAlert(string.Empty, AppResources.Dataforms_Alert_SendFailed, AppResources.Ok_Option, AlertType.Error);
		}
    }

    #endregion

    #region Private

    /// <summary>
    /// Both states are reset first so earlier errors clear. Only emptiness is checked and no
    /// address format is tested: " " passes, because IsNullOrEmpty counts whitespace as content.
    /// </summary>
    private bool ValidateForm()
    {
        var validForm = true;
        EmailTypeInputState = InputState.Default;
        EmailInputState = InputState.Default;

        // An EmailTypeID of 0 counts as no type chosen.
        if (SelectedEmailType is null || SelectedEmailType.EmailTypeID == 0)
        {
            EmailTypeInputState = InputState.Error;
            validForm = false;
        }

        if (string.IsNullOrEmpty(Email))
        {
            EmailInputState = InputState.Error;
            validForm = false;
        }

        return validForm;
    }

    #endregion   
}
