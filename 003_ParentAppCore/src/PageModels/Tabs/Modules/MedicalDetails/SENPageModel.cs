/*
 * Loads the student's StudentSEN record from the person-details data service and exposes its first
 * provision and first need, along with flags that show or hide the date fields. The form passed in
 * through query attributes is used only for its medical-details configuration. InitializeAsync
 * reads that configuration after the fetch, so ApplyQueryAttributes must have run before it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms;

/// <summary>
/// Has no commands; all of its state is set once, in InitializeAsync.
/// </summary>
public class SENPageModel : PageModelBase
{
	private readonly IPersonDetailsDataServices _personDetailsDataServices;

    public IAppEnvironment AppEnvironment { get; }

    private StudentDataCollectionForm? _form;
    public StudentDataCollectionForm? Form
    {
        get => _form;
        set
        {
            if (Equals(_form, value))
                return;

            _form = value;
            OnPropertyChanged();
        }
    }

    private StudentSEN? _studentSEN;
    public StudentSEN? StudentSEN
    {
        get => _studentSEN;
        set
        {
            if (Equals(_studentSEN, value))
                return;

            _studentSEN = value;
            OnPropertyChanged();
        }
    }

    private StudentProvisions? _provision;
	public StudentProvisions? Provision
    {
        get => _provision;
        set
        {
            if (Equals(_provision, value))
                return;

            _provision = value;
            OnPropertyChanged();
        }
    }

    private bool _isProvisionVisible;
    public bool IsProvisionVisible
    {
        get => _isProvisionVisible;
        set
        {
            if (_isProvisionVisible == value)
                return;

            _isProvisionVisible = value;
            OnPropertyChanged();
        }
    }

    private bool _isReviewDateVisible;
    public bool IsReviewDateVisible
    {
        get => _isReviewDateVisible;
        set
        {
            if (_isReviewDateVisible == value)
                return;

            _isReviewDateVisible = value;
            OnPropertyChanged();
        }
    }

    private StudentNeeds? _need;
    public StudentNeeds? Need
    {
        get => _need;
        set
        {
            if (Equals(_need, value))
                return;

            _need = value;
            OnPropertyChanged();
        }
    }

    private bool _isNeedDatesVisible;
    public bool IsNeedDatesVisible
    {
        get => _isNeedDatesVisible;
        set
        {
            if (_isNeedDatesVisible == value)
                return;

            _isNeedDatesVisible = value;
            OnPropertyChanged();
        }
    }

    private bool _isDataAvailable;
    public bool IsDataAvailable
    {
        get => _isDataAvailable;
        set
        {
            if (_isDataAvailable == value)
                return;

            _isDataAvailable = value;
            OnPropertyChanged();
        }
    }

    public SENPageModel(IPersonDetailsDataServices personDetailsDataServices,
							 IAppEnvironment appEnvironment)
        => (_personDetailsDataServices, AppEnvironment) = (personDetailsDataServices, appEnvironment);

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // As on the other data-form pages, a missing key or a form of another type throws here.
        Form = (StudentDataCollectionForm)query[nameof(Form)];
    }

    public override async Task InitializeAsync()
    {
        // The record comes from the data service, not from the form, so the form's contents play
        // no part in what is shown.
        StudentSEN = await _personDetailsDataServices.GetStudentSENAsync();
        // Only the first provision and the first need are exposed; FirstOrDefault gives null when
        // a list is empty.
        Provision = StudentSEN.Provisions.FirstOrDefault();
        Need = StudentSEN.Needs.FirstOrDefault();

        // True when either list has an entry; only when both are empty does it become false.
        IsDataAvailable = Provision != null || Need != null;

        // Either flag is enough, so the review date shows even when only the provision end date is
        // switched on.
        IsReviewDateVisible = Form!.MedicalDetailsConfiguration.QUALEDORStudentSENReviewDateVisible ||
                              Form.MedicalDetailsConfiguration.QUALEDORStudentSENProvisionEndDateVisible;

        // Needs both flags: start true and end false gives false, so the need dates only ever show
        // as a pair.
        IsNeedDatesVisible = Form.MedicalDetailsConfiguration.QUALEDORStudentSENStartDateVisible &&
                             Form.MedicalDetailsConfiguration.QUALEDORStudentSENNeedsEndDateVisible;
    }
}
