/*
 * Checks which medical lookup lists get a "Select" entry with ID -1 placed first. The school
 * configuration marks blood groups required and surgeries not required. The single blood group
 * therefore stays alone, while surgeries become -1 "Select" followed by 2 "Catterick". The
 * configuration is loaded from the loopback server before the manager builds the form. The other
 * routes the form reads are answered with empty data.
 */
using ParentApp.Core.DataServices.Dinner;
using ParentApp.Core.DataServices.Framework;
using ParentApp.Core.DataServices.QUALEDOR;
using ParentApp.Core.Environment;
using ParentApp.Core.Managers;

namespace ParentApp.Tests.AppCore;

public class DataCollectionManagerTests
{
    [Fact]
    public async Task OnlyMedicalListsThatAreNotRequiredGetASelectPlaceholder()
    {
        using var parent = new SignedInParent();
        var server = parent.Server;
        // The two KeyValue strings "True" and "False" are what decide, per list, whether the
        // placeholder is added.
        server.Answer("GET", "/school1/api/v1/qualedor/configurations",
            "{\"Table\":[{\"KeyName\":\"QUALEDORMedicalDetailsBloodGroupRequired\",\"KeyValue\":\"True\"},{\"KeyName\":\"QUALEDORMedicalDetailsLinkedSurgForcesRequired\",\"KeyValue\":\"False\"}]}");
        server.Answer("GET", "/school1/api/v1/qualedor/pages", "[]");
        server.Answer("POST", "/school1/api/v1/dinner/FindStudentDinnerMenuDetails", "{}");
        server.Answer("GET", "/school1/api/v1/options/activesetupsmcas/100", "[]");
        server.Answer("GET", "/school1/api/v1/qualedor/personDetails/100/10",
            "{\"Person\":{\"FirstName\":\"Anna\"},\"StudentAdditionalDetails\":{\"BirthCountryText\":\"United Kingdom\",\"ParamedicalSupportTypeVal\":\"\",\"MedicalConditionVal\":\"\",\"DisabilityVal\":\"\"}}");
        server.Answer("GET", "/school1/api/v1/lookup/studentlookup", "{}");
        server.Answer("GET", "/school1/api/v1/lookup/medicallookup",
            "{\"BloodGroups\":[{\"BloodGroupID\":1,\"BloodGroupDescription\":\"A+\"}],\"Surgeries\":[{\"SurgeryID\":2,\"SurgeryDescription\":\"Catterick\"}],\"MedicalConditions\":[],\"Disabilities\":[],\"ParamedicalSupportTypes\":[]}");
        // Each general lookup gets an empty Table so that building the form does not depend on
        // them.
        foreach (var lookup in new[] { "schools", "telephonetypes", "emailtypes", "addresstypes", "countries" })
        {
            server.Answer("GET", $"/school1/api/v1/lookup/{lookup}", "{\"Table\":[]}");
        }
        server.Answer("GET", "/school1/api/v1/qualedor/personDetails/10/100/userdefinedfields/False", "[]");

        // The configuration must be initialised for the signed-in account and the environment's
        // selected user before the manager reads it.
        var schoolConfiguration = new SchoolConfiguration(
            new ConfigurationDataServices(parent.ServiceExecutor, parent.ContextProvider),
            new DinnerDataServices(parent.ServiceExecutor, parent.ContextProvider));
        var environment = new SelectedParent(schoolConfiguration);
        await schoolConfiguration.InitAsync(parent.Account, environment.SelectedUser);
        var manager = new DataCollectionManager(environment, parent.AccountStore,
            new PersonDetailsDataServices(parent.ServiceExecutor, parent.ContextProvider),
            new LookupDataServices(parent.ServiceExecutor, parent.ContextProvider));

        var form = await manager.GetDataCollectionFormAsync(false);

        Assert.NotNull(form);
        Assert.Equal("A+", Assert.Single(form.StudentMedicalLookup.BloodGroups).BloodGroupDescription);
        // Expected IDs are -1 then 2: the placeholder goes in front of the server's one surgery,
        // not after it.
        Assert.Equal(new[] { -1, 2 }, form.StudentMedicalLookup.Surgeries.Select(s => s.SurgeryID));
        Assert.Equal("Select", form.StudentMedicalLookup.Surgeries[0].SurgeryDescription);
    }
}
