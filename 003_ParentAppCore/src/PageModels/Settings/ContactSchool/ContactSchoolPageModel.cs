/*
 * Backs the contact-school page. InitializeAsync loads the school's details and logo into bindable
 * properties. Commands generated from the tap and send methods then use those details to dial the
 * school, open an email, or send a typed message. Subject and Body are bound to the input fields;
 * they are checked before sending and cleared after a send that does not throw. Each command
 * catches its own exceptions, so a failure never reaches the view.
 */
using System;
using System.Threading.Tasks;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Administration.School;
using CommunityToolkit.Mvvm.Input;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.Administration.School;
using System.IO;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace ParentApp.Core.PageModels.Settings.ContactSchool
{
    public partial class ContactSchoolPageModel : PageModelBase
    {
        private readonly IPageService _pageService;
        private readonly ISchoolDataServices _schoolDataServices;
        private readonly IUserDataServices _userDataServices;

        /// <summary>
        /// SchoolInfo is null until InitializeAsync succeeds, and the phone and email commands read
        /// it without a null check.
        /// </summary>
        private SchoolDTO _schoolInfo;
        public SchoolDTO SchoolInfo
        {
            get => _schoolInfo;
            set
            {
                // Skipping equal values avoids raising PropertyChanged, and so avoids needless
                // view updates.
                if (Equals(_schoolInfo, value))
                    return;
                _schoolInfo = value;
                OnPropertyChanged();
            }
        }

        private ImageSource _schoolLogo;
        public ImageSource SchoolLogo
        {
            get => _schoolLogo;
            set
            {
                if (Equals(_schoolLogo, value))
                    return;
                _schoolLogo = value;
                OnPropertyChanged();
            }
        }        

        private string _subject;
        public string Subject
        {
            get => _subject;
            set
            {
                // The comparison is ordinal and case-sensitive, so "Hi" and "hi" count as
                // different and both raise a change.
                if (string.Equals(_subject, value, StringComparison.Ordinal))
                    return;
                _subject = value;
                OnPropertyChanged();
            }
        }

        private string _body;
        public string Body
        {
            get => _body;
            set
            {
                if (string.Equals(_body, value, StringComparison.Ordinal))
                    return;
                _body = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The three services come in through the constructor and are stored for the page's
        /// lifetime.
        /// </summary>
        public ContactSchoolPageModel(IPageService pageService, 
            ISchoolDataServices schoolDataServices,
            IUserDataServices userDataServices
            )
        {
            _pageService = pageService;
            _schoolDataServices = schoolDataServices;
            _userDataServices = userDataServices;
        }

        /// <summary>
        /// Loads details first and the logo second. An exception in either is logged and stops the
        /// method, so a failed details call also skips the logo.
        /// </summary>
        public override async Task InitializeAsync()
        {
            try
            {
                SchoolInfo = await _schoolDataServices.GetSchoolDetailsAsync();

                byte[] photo;
                photo = await _schoolDataServices.GetSchoolLogoAsync(null);
                // A null logo leaves SchoolLogo unchanged, so the view keeps whatever it showed
                // before.
                if (photo != null)
                {
                    
                        // FromStream takes a factory, so each load of the image gets a fresh
                        // MemoryStream over the same byte array.
                        SchoolLogo = ImageSource.FromStream(() => new MemoryStream(photo));
                    
                }
            }
            catch (Exception ex)
            {
                LogException(ex);               
            }
        }

        /// <summary>
        /// CommunityToolkit.Mvvm generates PhoneTappedCommand from this method, dropping the
        /// "Async" suffix.
        /// </summary>
        [RelayCommand]
        private async Task PhoneTappedAsync()
        {
            try
            {
                // A missing Telephone or SchoolInfo raises NullReferenceException, which lands in
                // the last catch; none of the three catches logs anything.
                Microsoft.Maui.ApplicationModel.Communication.PhoneDialer.Open(SchoolInfo.Telephone.Number);
            }
            catch (ArgumentNullException anEx)
            {
                // Number was null or white space
            }
            catch (FeatureNotSupportedException ex)
            {
                // Phone Dialer is not supported on this device.
            }
            catch (Exception ex)
            {
                // Other error has occurred.
            }
        }
        
        [RelayCommand]
        private async Task EmailTappedAsync()
        {
            try
            {
                var uri = new Uri("mailto:"+ SchoolInfo.Email.Address);
                await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        [RelayCommand]
        private async Task SendMessageAsync()
        {
            // Whitespace-only input counts as empty; the field is reset to "" so the stray spaces
            // are removed from the view.
            if (string.IsNullOrWhiteSpace(Subject))
            {
                await _pageService.DisplayAlert("", "Subject field can not be empty", "OK");
                Subject = "";
                return;
            }
            // Body is checked only after Subject passes, so at most one alert appears per tap.
            if (string.IsNullOrWhiteSpace(Body))
            {
                await _pageService.DisplayAlert("", "Message field can not be empty", "OK");
                Body = "";
                return;
            }
            try
            {
                // The send runs inside IsBusyFor. If it throws, control goes straight to the
                // catch.
                await  IsBusyFor(async () =>
                {
                    await _userDataServices.SendMessageToSchoolAsync(Subject, Body);
                });
                
                // Fields are cleared and the confirmation shown only after the send returns, so a
                // failed send keeps the user's text.
                Subject = "";
                Body = "";
                await _pageService.DisplayAlert("", "Your message has been sent to school.", "OK");
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }
    }
}
