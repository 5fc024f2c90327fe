/*
 * Lets the user choose a preferred communication language. It loads the lookup languages, drops
 * the entries named "not" and "ref", adds a "Not Selected" placeholder with ID -1 at the top, and
 * preselects the language ID stored for the person. The change command sends the selected ID as a
 * string and logs any failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Contracts.DataServices.Framework;
using ParentApp.Core.Contracts.DataServices.Environment;
using ParentApp.Core.Models.WebServices.Framework.Lookup;

namespace ParentApp.Core.PageModels.Settings.Preferences;

public partial class CommunicationLanguagePageModel : PageModelBase
{
    private readonly ILookupDataServices _lookupDataServices;
    private readonly IPersonDataServices _personDataServices;
    private readonly IUserDataService _userDataService;

    private List<LanguageDTO> languages;
    public List<LanguageDTO> Languages
    {
        get => languages;
        set => SetProperty(ref languages, value);
    }

    private LanguageDTO selectedLanguage;
    public LanguageDTO SelectedLanguage
    {
        get => selectedLanguage;
        set => SetProperty(ref selectedLanguage, value);
    }

    public CommunicationLanguagePageModel(
        ILookupDataServices lookupDataServices,
        IPersonDataServices personDataServices,
        IUserDataService userDataService)
    {
        _lookupDataServices = lookupDataServices;
        _personDataServices = personDataServices;
        _userDataService = userDataService;
    }

    public override async Task InitializeAsync()
    {
        var languageList = (await _lookupDataServices.GetLanguagesAsync(null)).ToList();
        // The name is lowercased before comparing, so "NOT" also matches; only the first match for
        // each name is removed.
        var currentLang = languageList.FirstOrDefault(x => x.LanguageName.ToLower().Equals("not"));
        if (currentLang != null)
            languageList.Remove(currentLang);
        var ref1Lang = languageList.FirstOrDefault(x => x.LanguageName.ToLower().Equals("ref"));
        if (ref1Lang != null)
            languageList.Remove(ref1Lang);

        // The placeholder goes at index 0, so a stored preferred ID of -1 selects it.
        languageList.Insert(0, new LanguageDTO { LanguageID = -1, LanguageDescription = "Not Selected" });
        Languages = languageList;

        int selectedLanguageId = await _personDataServices.GetPreferredLanguageIdAsync();
        // When the stored ID matches no entry, SelectedLanguage becomes null and the change
        // command then does nothing.
        SelectedLanguage = Languages.FirstOrDefault(x => x.LanguageID == selectedLanguageId);
    }

    [RelayCommand]
    private async Task PreferredLanguageChangedAsync()
    {
        if (SelectedLanguage == null) return;

        try
        {
            await IsBusyFor(async () =>
            {
                // The ID is sent as text, so choosing the placeholder sends "-1".
                await _userDataService.ChangePreferredLanguageAsync(SelectedLanguage.LanguageID.ToString());
            });
        }
        catch (Exception ex)
        {
            // A failure is only logged; SelectedLanguage is not reset to its previous value.
            Logger.Error(ex, "PreferredLanguageChangedAsync failed");
        }
    }
}
