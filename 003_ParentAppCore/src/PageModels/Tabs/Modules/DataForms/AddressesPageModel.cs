/*
 * Shows and edits the address list of a data collection form that arrives through navigation.
 * ApplyQueryAttributes stores the form. It then checks whether this is a contact form or a student
 * form, and takes that form's configuration and matching home-editable flag for the view. Adding
 * an address navigates to the add-address route with the same form. Deleting removes the address
 * from the form and, for non-admission forms, saves the addresses through the manager inside
 * IsBusyFor. ApplyQueryAttributes must run before either command, since both read Form.
 */
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms
{
    public partial class AddressesPageModel : PageModelBase
    {
        #region Fields
        /// <summary>
        /// Both services are set once in the constructor: the page service handles navigation and
        /// alerts, and the manager saves addresses.
        /// </summary>
        private readonly IPageService _pageService;
        private readonly IDataCollectionManager _dataCollectionManager;


        private DataCollectionForm _form;
        private DataCollectionConfiguration _dataCollectionConfiguration;
        private bool _isHomeEditable;

        #endregion

        #region Properties

        public DataCollectionForm Form
        {
            get
            {
                return _form;
            }
            set
            {
                // An equal value is ignored, so bound views are told only of real changes; the
                // other two setters follow the same pattern.
                if (object.Equals((object)_form, (object)value))
                    return;
                _form = value;
               OnPropertyChanged(nameof(Form));
            }
        }

        public DataCollectionConfiguration DataCollectionConfiguration
        {
            get
            {
                return _dataCollectionConfiguration;
            }
            set
            {
                if (object.Equals((object)_dataCollectionConfiguration, (object)value))
                    return;
                _dataCollectionConfiguration = value;
               OnPropertyChanged(nameof(DataCollectionConfiguration));
            }
        }

        public bool IsHomeEditable
        {
            get
            {
                return _isHomeEditable;
            }
            set
            {
                if (_isHomeEditable == value)
                    return;
                _isHomeEditable = value;
               OnPropertyChanged(nameof(IsHomeEditable));
            }
        }

        #endregion

        #region Constructor
        public AddressesPageModel(IPageService pageService,
                                  IDataCollectionManager dataCollectionManager)
        {
            _pageService = pageService;
            _dataCollectionManager = dataCollectionManager;

        }
        #endregion
        public override void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Indexing throws if the query has no "Form" entry, and the cast throws if the value
            // is not a DataCollectionForm.
            this.Form = (DataCollectionForm)query["Form"];
            // A contact form reads the contact-details flag and a student form reads the
            // student-details flag; any other form type returns early and leaves the configuration
            // and IsHomeEditable at their previous values.
            if ((object)this.Form is ContactDataCollectionForm form1)
            {
                this.DataCollectionConfiguration = form1.Configuration;
                this.IsHomeEditable = form1.Configuration.QUALEDORContactDetailsHomeEditable;
            }
            else
            {
                if (!((object)this.Form is StudentDataCollectionForm form2))
                    return;
                this.DataCollectionConfiguration = form2.Configuration;
                this.IsHomeEditable = form2.Configuration.QUALEDORStudentDetailsHomeEditable;
            }
        }

        /// <summary>
        /// The toolkit generates AddNewAddressCommand from this method for binding.
        /// </summary>
        [RelayCommand]
        public async Task AddNewAddressAsync()
        {
            // The same form reference is passed on, so the add-address page works on the instance
            // this page shows.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                { "Form", this.Form }
            };
            await this._pageService.NavigateToAsync(BRANELORNavigationRoute.AddAddress, (IDictionary<string, object>)parameters);

        }

        [RelayCommand]
        private async Task DeleteAddressAsync(StudentAddressDTO studentAddressDTO)
        {
            try
            {
                // Deletion goes ahead when the address is not pending approval or the form is an
                // admission form. For example, a pending address on a non-admission form only
                // shows the alert, while a pending address on an admission form is removed
                // locally.
                if (!studentAddressDTO.IsPendingApproval || this.Form.IsAdmission)
                {
                    // The address is removed from the form before saving. If the save then fails,
                    // the address goes back on the form.
                    this.Form.DeleteAddress(studentAddressDTO);
                    // Admission forms are changed only in memory by this method; no save call is
                    // made for them.
                    if (!this.Form.IsAdmission)
                    {
                        // Save the data to web service
                        await this.IsBusyFor(async () =>
                        {
                            await this._dataCollectionManager.SaveAddressesAsync(this.Form);
                        });
                    }
                }
                else
                {
                    //could not delete pending changes
                    await this._pageService.DisplayAlert("", AppResources.Delete_Pending_Change_Alert, AppResources.Ok_Option, AppFramework.Core.Models.Controls.AlertType.Info);
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                this.Form.Person.Addresses.Add(studentAddressDTO);
                await this._pageService.DisplayAlert(string.Empty, AppResources.Dataforms_Alert_SendFailed, AppResources.Ok_Option, AppFramework.Core.Models.Controls.AlertType.Error);
            }
        }
    }
}
