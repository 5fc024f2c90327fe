/*
 * Shows the details of one club or trip, which is either one the student can join
 * (QUALEDORAvailableClub) or one they are already enrolled in (EnrolledClubTripDTO).
 * ApplyQueryAttributes stores the selected item, and InitializeAsync then loads the club's details
 * by id, works out the remaining places and sets the flags that choose which actions appear: join
 * the waiting list, enrol in a free club, or pay through the basket. For paid clubs it builds an
 * AddBasketViewModel. Any AddBasketData message sent on the default messenger while the page is
 * registered sends the user to the shopping basket, and StopAsync removes that handler.
 */
using System.Collections.ObjectModel;
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
using ParentApp.Core.Models.ClubTrip;
using ParentApp.Core.Models.Store;
using ParentApp.Core.ViewModels.Store;
using Serilog;

namespace ParentApp.Core.PageModels.Tabs.Modules.ClubsTrips;

public partial class ClubTripDetailsPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IAppEnvironment _appEnvironment;
    private readonly IBottomSheetService _bottomSheetService;
    private readonly IClubsTripsDataServices _clubsTripsDataServices;
    private readonly IDocumentService _documentService;
    private AddBasketViewModel _addBasketViewModel;
    private QUALEDORClubInformationDTO _clubInformation;
    private ObservableCollection<ClubAttachmentDTO> _attachments;
    private string _sessionTime;
    private string _nextSession;
    private bool _shouldDisplayPaymentOptions;
    private bool _shouldDisplayAddWaitingList;
    private bool _shouldDisplayEnrolNowButton;
    private string _spacesAvailableMessage;
    private bool _isPlacesVisible;
    private string _navigationTitle;
    private BRANELORGroupType? _displayedGroupType;
    /// <summary>
    /// Holds whatever the query passed in. Its runtime type decides which branches InitializeAsync
    /// and InitAddBasketAsync take.
    /// </summary>
    private object? _selectedClubTrip;

    public AddBasketViewModel AddBasketViewModel
    {
        get => _addBasketViewModel;
        set
        {
            if (Equals(_addBasketViewModel, value)) return;
            _addBasketViewModel = value;
            OnPropertyChanged();
        }
    }

    public QUALEDORClubInformationDTO ClubInformation
    {
        get => _clubInformation;
        set
        {
            if (Equals(_clubInformation, value)) return;
            _clubInformation = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<ClubAttachmentDTO> Attachments
    {
        get => _attachments;
        set
        {
            if (Equals(_attachments, value)) return;
            _attachments = value;
            OnPropertyChanged();
        }
    }

    public string SessionTime
    {
        get => _sessionTime;
        set
        {
            if (string.Equals(_sessionTime, value, StringComparison.Ordinal)) return;
            _sessionTime = value;
            OnPropertyChanged();
        }
    }

    public string NextSession
    {
        get => _nextSession;
        set
        {
            if (string.Equals(_nextSession, value, StringComparison.Ordinal)) return;
            _nextSession = value;
            OnPropertyChanged();
        }
    }

    public bool ShouldDisplayPaymentOptions
    {
        get => _shouldDisplayPaymentOptions;
        set
        {
            if (_shouldDisplayPaymentOptions == value) return;
            _shouldDisplayPaymentOptions = value;
            OnPropertyChanged();
        }
    }

    public bool ShouldDisplayAddWaitingList
    {
        get => _shouldDisplayAddWaitingList;
        set
        {
            if (_shouldDisplayAddWaitingList == value) return;
            _shouldDisplayAddWaitingList = value;
            OnPropertyChanged();
        }
    }

    public bool ShouldDisplayEnrolNowButton
    {
        get => _shouldDisplayEnrolNowButton;
        set
        {
            if (_shouldDisplayEnrolNowButton == value) return;
            _shouldDisplayEnrolNowButton = value;
            OnPropertyChanged();
        }
    }

    public string SpacesAvailableMessage
    {
        get => _spacesAvailableMessage;
        set
        {
            if (string.Equals(_spacesAvailableMessage, value, StringComparison.Ordinal)) return;
            _spacesAvailableMessage = value;
            OnPropertyChanged();
        }
    }

    public bool IsPlacesVisible
    {
        get => _isPlacesVisible;
        set
        {
            if (_isPlacesVisible == value) return;
            _isPlacesVisible = value;
            OnPropertyChanged();
        }
    }

    public string NavigationTitle
    {
        get => _navigationTitle;
        set
        {
            if (string.Equals(_navigationTitle, value, StringComparison.Ordinal)) return;
            _navigationTitle = value;
            OnPropertyChanged();
        }
    }

    public ClubTripDetailsPageModel(
        IPageService pageService,
        IAppEnvironment appEnvironment,
        IBottomSheetService bottomSheetService,
        IClubsTripsDataServices clubsTripsDataServices,
        IDocumentService documentService)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
        _bottomSheetService = bottomSheetService;
        _clubsTripsDataServices = clubsTripsDataServices;
        _documentService = documentService;
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // This key is required, because the indexer throws when it is absent. DisplayedGroupType,
        // by contrast, is optional.
        _selectedClubTrip = query["selectedClubTrip"];

        if (query.TryGetValue("DisplayedGroupType", out var displayedGroupType))
        {
            _displayedGroupType = (BRANELORGroupType)displayedGroupType;
        }
    }

    public override async Task InitializeAsync()
    {
        try
        {
            // Registering the same recipient twice for one message type throws in
            // WeakReferenceMessenger, so a repeated InitializeAsync must not register again.
            if (!WeakReferenceMessenger.Default.IsRegistered<AddBasketData>(this))
            {
                // The handler uses the recipient argument r rather than capturing this, so the
                // messenger's weak reference is not kept alive by the closure. Navigation errors
                // are only logged, because the call is fire-and-forget.
                WeakReferenceMessenger.Default.Register<ClubTripDetailsPageModel, AddBasketData>(this, (r, m) =>
                {
                    r.NavigateToShoppingBasketAsync().SafeFireAndForget(ex =>
                    {
                        Log.Logger.Error(ex, "Error navigating to shopping basket");
                    });
                });
            }

            // If the selected item matches neither known type, clubId stays -1 and is still sent
            // to GetClubDetailsAsync.
            bool isFreeClub = false;
            int clubId = -1;

            if (_selectedClubTrip is QUALEDORAvailableClub availableClub)
            {
                clubId = availableClub.AvailableClubTripDTO.ClubID;
                SessionTime = availableClub.AvailableClubTripDTO.SessionTime;
                NextSession = availableClub.AvailableClubTripDTO.NextSession;
                // An available club with no payment option is treated as free, which is what later
                // allows the Enrol Now button.
                if (availableClub.PaymentOption == null)
                {
                    isFreeClub = true;
                }
            }
            else if (_selectedClubTrip is EnrolledClubTripDTO enrolledClubTrip)
            {
                clubId = enrolledClubTrip.ClubID;
                SessionTime = enrolledClubTrip.SessionTime;
                // "g" gives the culture's short date plus short time. An enrolment with no next
                // session shows "N/A".
                NextSession = enrolledClubTrip.NextSession.HasValue
                    ? enrolledClubTrip.NextSession.Value.ToString("g")
                    : "N/A";
            }

            ClubTripDTO? clubDetails = null;
            await IsBusyFor(async () =>
            {
                clubDetails = await _clubsTripsDataServices.GetClubDetailsAsync(clubId);
            });

            // Only the first information entry is used. An empty list, or a null result from the
            // service, throws here, and the outer catch logs it, leaving the page partly filled.
            ClubInformation = clubDetails!.ClubInformation.First();

            Attachments = clubDetails.ClubAttachmentList.ToObservableCollection();
            NavigationTitle = ClubInformation.CollectionName;

            // A negative ReservedSpaces is ignored. For example, limit 20, reserved 3 and 15
            // students gives 2 places, while limit 20, reserved -1 and 15 students gives 5. With
            // an unlimited limit of -1 the result is negative, which is why the checks below also
            // test MembershipLimit.
            int placesRemaining = ClubInformation.ReservedSpaces < 0
                ? ClubInformation.MembershipLimit - ClubInformation.StudentCount
                : ClubInformation.MembershipLimit - ClubInformation.ReservedSpaces - ClubInformation.StudentCount;

            if (_selectedClubTrip is QUALEDORAvailableClub)
            {
                // A full club that has a limit shows the waiting-list button only if the waiting
                // list is enabled and the club is not already in the basket for the selected
                // student. The free-enrol button is reached only when places remain or there is no
                // limit.
                if (placesRemaining <= 0 && ClubInformation.MembershipLimit >= 0)
                {
                    if (ClubInformation.IsWaitingListEnabled)
                    {
                        bool isInBasket = _appEnvironment.ShoppingBasket
                            .IsClubTripInBasket(ClubInformation.CollectionID, _appEnvironment.SelectedUser.SelectedStudent);
                        ShouldDisplayAddWaitingList = !isInBasket;
                    }
                }
                else if (isFreeClub)
                {
                    ShouldDisplayEnrolNowButton = true;
                }
            }

            // A limit of -1 means unlimited. Any other limit shows the count, or "Full" when no
            // places remain (0 or fewer).
            if (ClubInformation.MembershipLimit == -1)
            {
                SpacesAvailableMessage = "No Limit";
            }
            else
            {
                SpacesAvailableMessage = placesRemaining > 0
                    ? placesRemaining.ToString()
                    : "Full";
            }

            IsPlacesVisible = ClubInformation.MembershipLimit != -1;

            // Payment options appear only for a paid available club that has places or no limit,
            // and only when the school has online payment enabled.
            if (_selectedClubTrip is QUALEDORAvailableClub availableClub2 && availableClub2.PaymentOption != null)
            {
                if (placesRemaining > 0 || ClubInformation.MembershipLimit < 0)
                {
                    if (_appEnvironment.SchoolConfiguration.QUALEDOROnlinePaymentModuleEnabled)
                    {
                        ShouldDisplayPaymentOptions = true;
                        await InitAddBasketAsync(availableClub2);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "InitAsync failed");
        }
    }

    public override Task StopAsync()
    {
        // Once the page stops, basket messages no longer trigger navigation from it.
        WeakReferenceMessenger.Default.Unregister<AddBasketData>(this);
        return base.StopAsync();
    }

    [RelayCommand]
    private async Task OpenDocumentAsync(ClubAttachmentDTO? clubAttachment)
    {
        try
        {
            // Attachments loaded during initialisation can lack FileData. In that case the details
            // are fetched again with the flag set to true, the bound list is replaced, and the
            // attachment with the same id is taken from the new list.
            if (clubAttachment.FileData == null)
            {
                ClubTripDTO? clubDetails = null;
                await IsBusyFor(async () =>
                {
                    clubDetails = await _clubsTripsDataServices.GetClubDetailsAsync(ClubInformation.CollectionID, true);
                });

                Attachments = clubDetails.ClubAttachmentList.ToObservableCollection();
                // First throws if that id is no longer in the reloaded list. The catch below logs
                // it, and no document opens.
                clubAttachment = Attachments.First(x => x.ClubAttachmentID == clubAttachment.ClubAttachmentID);
            }

            await _documentService.OpenDocument(clubAttachment.FileName, clubAttachment.FileData);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "OpenDocumentAsync failed");
        }
    }

    private async Task InitAddBasketAsync(QUALEDORAvailableClub availableClub)
    {
        var student = _appEnvironment.SelectedUser.SelectedStudent;

        // If the club is already in the basket for this student, the payment options are hidden
        // and no basket view model is built.
        if (_appEnvironment.ShoppingBasket.IsClubTripInBasket(availableClub.AvailableClubTripDTO.ClubID, student))
        {
            ShouldDisplayPaymentOptions = false;
            return;
        }

        // A fixed-instalments option is rebuilt from fresh details: the amount of instalment
        // number 0 plus the club's cost. It then replaces the club's PaymentOption, so the basket
        // data below uses the new one.
        if (availableClub.PaymentOption is FixedInstallmentsPriceOption)
        {
            ClubTripDTO? clubDetails = null;
            await IsBusyFor(async () =>
            {
                clubDetails = await _clubsTripsDataServices.GetClubDetailsAsync(availableClub.AvailableClubTripDTO.ClubID);
            });

            var fixedInstallmentPaymentOption = new FixedInstallmentsPriceOption(clubDetails.ClubInstalments
                .FirstOrDefault(i => i.InstalmentNumber == 0).Amount, availableClub.AvailableClubTripDTO.Cost);
            availableClub.PaymentOption = fixedInstallmentPaymentOption;
        }

        // The consent fields come from ClubInformation, so this method must run after
        // InitializeAsync has set it.
        var addBasketData = new AddBasketData
        {
            Name = availableClub.AvailableClubTripDTO.ClubName,
            Description = "",
            PriceDescription = availableClub.PaymentOption.PriceDescription,
            PaymentOption = availableClub.PaymentOption,
            Item = availableClub,
            IsConsentRequired = ClubInformation.ConsentRequired,
            ConsentMessage = ClubInformation.ConsentMessage
        };

        // The view model is resolved from the global service provider, and InitAsync then fills it
        // with this club's basket data.
        AddBasketViewModel = WelnelorServiceProvider.ServiceProvider.GetRequiredService<AddBasketViewModel>();
        await AddBasketViewModel.InitAsync(addBasketData);
    }

    private async Task NavigateToShoppingBasketAsync()
    {
        // Goes back one level first and then opens the basket route, so the basket is reached from
        // the previous page instead of being stacked on this details page.
        await _pageService.NavigateToAsync("..");
        await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.ShoppingBasket}");
    }

    [RelayCommand]
    private async Task AddWaitingListAsync()
    {
        // When consent is required, answering "No" returns without calling the service or leaving
        // the page.
        if (ClubInformation.ConsentRequired)
        {
            bool result = await _pageService.DisplayAlert("", ClubInformation.ConsentMessage, "Give Consent", "No");
            if (!result) return;
        }

        await IsBusyFor(async () =>
        {
            await _clubsTripsDataServices.AddToClubWaitingListAsync(ClubInformation.CollectionID);
        });
        // The page closes after the waiting-list request, and no confirmation message is shown.
        await _pageService.PopAsync();
    }

    [RelayCommand]
    private async Task EnrolNowAsync()
    {
        if (ClubInformation.ConsentRequired)
        {
            bool result = await _pageService.DisplayAlert("", ClubInformation.ConsentMessage, "Give Consent", "No");
            if (!result) return;
        }

        bool success = false;
        await IsBusyFor(async () =>
        {
            // The club is enrolled by its CollectionID, with -1 and null as the other two
            // arguments. If the result is false, the page stays open with no message.
            success = await _clubsTripsDataServices.CheckAndEnrolStudentAsync(ClubInformation.CollectionID, -1, null);
        });

        if (success)
        {
            await _pageService.DisplayAlert("", "You have enrolled to the club.", "OK");
            await _pageService.PopAsync();
        }
    }
}
