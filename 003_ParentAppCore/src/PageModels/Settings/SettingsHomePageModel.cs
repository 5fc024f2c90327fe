/*
 * Drives the settings menu. Three school-configuration flags control which entries are available,
 * and string keys from the view map to navigation routes. The constructor seeds two of the flags
 * from the configuration as it currently is. InitializeAsync refreshes the configuration and then
 * reapplies all three. If the refresh fails, the error is logged and the earlier values stay.
 */
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Environment;

namespace ParentApp.Core.PageModels.Settings
{
    public partial class SettingsHomePageModel : PageModelBase
    {
        private readonly IPageService _pageService;
        private readonly IAppEnvironment _appEnvironment;

        #region Public properties
        private bool _isPayPointModuleEnabled;
        public bool IsPayPointModuleEnabled
        {
            get => _isPayPointModuleEnabled;
            set
            {
                if (_isPayPointModuleEnabled == value)
                {
                    return;
                }

                _isPayPointModuleEnabled = value;
                OnPropertyChanged();
            }
        }
        
        private bool _isCommunicationLanguageEnabled;
        public bool IsCommunicationLanguageEnabled
        {
            get => _isCommunicationLanguageEnabled;
            set
            {
                if (_isCommunicationLanguageEnabled == value)
                {
                    return;
                }

                _isCommunicationLanguageEnabled = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Not seeded in the constructor, so it stays false until a refresh succeeds.
        /// </summary>
        private bool _isContactSchoolEnabled;
        public bool IsContactSchoolEnabled
        {
            get => _isContactSchoolEnabled;
            set
            {
                if (_isContactSchoolEnabled == value)
                {
                    return;
                }

                _isContactSchoolEnabled = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Only the major and minor parts are shown; version 2.7.3 displays as "2.7".
        /// </summary>
        public string AppVersion => $"{AppInfo.Version.Major}.{AppInfo.Version.Minor}";
        #endregion

        #region Ctor

        public SettingsHomePageModel(
            IPageService pageService,
            IAppEnvironment appEnvironment)
        {
            _pageService = pageService;
            _appEnvironment = appEnvironment;
            
            IsPayPointModuleEnabled = this._appEnvironment.SchoolConfiguration.QUALEDORPayPointEnabled;
            IsCommunicationLanguageEnabled = this._appEnvironment.SchoolConfiguration.QUALEDOREnablePreferredCommunicationLanguageParents;
        }

        #endregion

        #region Overrides

        public override async Task InitializeAsync()
        {
            try
            {
                // Values are read only after the refresh completes, so a failed refresh skips all
                // three assignments.
                await this._appEnvironment.SchoolConfiguration.RefreshAsync();
                IsPayPointModuleEnabled = this._appEnvironment.SchoolConfiguration.QUALEDORPayPointEnabled;
                IsCommunicationLanguageEnabled = this._appEnvironment.SchoolConfiguration.QUALEDOREnablePreferredCommunicationLanguageParents;
                IsContactSchoolEnabled = this._appEnvironment.SchoolConfiguration.QUALEDORNotificationSettingsEnableContactSchool;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error while fetching school configuration");
            }
        }

        #endregion

        #region Commands

        [RelayCommand]
        private async Task NavigateAccountsAsync() 
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.Accounts);
        }
        
        [RelayCommand]
        private async Task NavigateAsync(string page) 
        {
            // Keys must match exactly, including case. "UpdatePassword", "Privacy" and "Terms" map
            // to routes with different names. Any unlisted key does nothing.
            switch (page)
            {
                case "ContactSchool":
                    await _pageService.NavigateToAsync(BRANELORNavigationRoute.ContactSchool);
                    break;
                case "Orders":
                    await _pageService.NavigateToAsync(BRANELORNavigationRoute.Orders);
                    break;
                case "PaymentMethods":
                    await _pageService.NavigateToAsync(BRANELORNavigationRoute.PaymentMethods);
                    break;
                case "UpdatePassword":
                    await _pageService.NavigateToAsync(BRANELORNavigationRoute.ChangePassword);
                    break;
                case "Notifications":
                    await _pageService.NavigateToAsync(BRANELORNavigationRoute.Notifications);
                    break;
                case "Privacy":
                    await _pageService.NavigateToAsync(BRANELORNavigationRoute.PrivacySecurity);
                    break;
                case "Terms":
                    await _pageService.NavigateToAsync(BRANELORNavigationRoute.TermsConditions);
                    break;
                case "CommunicationLanguage":
                    await _pageService.NavigateToAsync(BRANELORNavigationRoute.CommunicationLanguage);
                    break;
            }
        }
        #endregion
    }
}
