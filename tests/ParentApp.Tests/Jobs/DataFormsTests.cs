/*
 * Drives the app on the shared TestPhone through the data-collection and admission-form screens by
 * sending PhoneHost commands and asserting on the text the screen shows afterwards. Most tests
 * sign in, open a module, save through the forms, then call ReadAgain, which leaves for My Child
 * and reopens the module, and check the saved values are shown again. RunWhileSavesFail changes a
 * PersonDetails row in the in-process server's SchoolData for the length of some commands and
 * restores it afterwards. The tests run in the framework collection, one at a time, because the
 * phone, its signed-in user and the server are statics shared by the whole process.
 */
using System.Text.RegularExpressions;
using ParentApp.Tests.App;
using SchoolServer;

namespace ParentApp.Tests.Jobs;

/// <summary>
/// Data-collection forms (J46-J48) on the phone's screen: Sam's consents, Jane's Oliver and
/// Jane's own details.
/// </summary>
[Collection(Framework.FrameworkTestApp.Collection)]
public class DataFormsTests
{
    /// <summary>Runs the commands as typed on PhoneHost and returns what the screen then shows.</summary>
    static string Run(params string[] lines)
    {
        // The result each command returns is not looked at, so a command that does nothing shows
        // up only through a later assertion on the screen.
        foreach (var line in lines)
        {
            TestPhone.Phone.Screen.Run(line);
        }
        // With no arguments Run only reads the screen, which ReadAgain and the last test rely on.
        return TestPhone.Phone.Screen.Show();
    }

    /// <summary>Runs the commands while the school fails to save the details of <paramref name="personId"/>, as when it can't be reached.</summary>
    static string RunWhileSavesFail(int personId, params string[] lines)
    {
        // The row is changed in place: for person 7001 PersonID becomes -7001 while the commands
        // run. If Find gives null, the indexer assignment throws NullReferenceException.
        var row = TestPhone.Server.Services.GetRequiredService<SchoolData>().Find("PersonDetails", "PersonID", personId)!;
        row["PersonID"] = -personId;
        try
        {
            return Run(lines);
        }
        finally
        {
            // Restoring in finally matters because the server is shared, and a later test saving
            // for the same person would otherwise fail too.
            row["PersonID"] = personId;
        }
    }

    /// <summary>Opens the forms (Jane's by default) and confirms the consents if the school asks.</summary>
    static void OpenForms(string module = "Data Collection", string section = "Medical Information")
    {
        // When the school still wants consents, tapping a section shows the consent sheet, which
        // is ticked and confirmed. Otherwise the section itself opened and back leaves it, so the
        // caller can tap its own section next.
        if (Run($"tap {module}", "wait", $"tap {section}", "wait").Contains("I confirm that I have read"))
        {
            Run("tap I confirm that I have read and understood this document.", "tap Confirm", "wait");
        }
        else
        {
            Run("back", "wait");
        }
    }

    /// <summary>Leaves the forms for My Child and opens them (<paramref name="module"/>) again, so they are read from the school anew.</summary>
    static void ReadAgain(string module = "Data Collection")
    {
        // Backs out one page at a time, and never stops if My Child does not come back.
        while (!Run().Contains("page MyChildPage"))
        {
            Run("back", "wait");
        }
        Run($"tap {module}", "wait");
    }

    [Fact]
    public void Consents_are_saved_only_once_confirmed_and_then_the_sections_open()
    {
        // Sam's forms still ask for consents, so the sheet shows before Languages opens.
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17");

        var sheet = Run("tap Data Collection", "wait", "tap Languages", "wait");
        Assert.Contains("Privacy notice for parents", sheet);
        Run("tap Privacy notice for parents", "wait");
        // The document opens outside the app, so it is seen in TestPhone.Notices and not on the
        // screen.
        Assert.Contains(TestPhone.Notices, n => n.Contains("launcher opens file") && n.Contains("Privacy notice"));

        // Unticked, Confirm saves nothing and the sheet stays.
        Assert.Contains("I confirm that I have read", Run("tap Confirm", "wait"));
        // Only after the box is ticked does Confirm close the sheet.
        Assert.DoesNotContain("I confirm that I have read", Run("tap I confirm that I have read and understood this document.", "tap Confirm", "wait"));

        ReadAgain();
        // After reopening, Languages goes straight to its page, so the school kept the confirmed
        // consents.
        Assert.Contains("page LanguagesPage", Run("tap Languages", "wait"));

        // A phone the school fails to delete stays on the form.
        Run("back", "wait", "tap Contact Information", "wait", "tap Phone", "wait");
        // Deleting is refused while person 7002's id is changed. The error shows and the number
        // 07700 900412 is still listed.
        var failed = RunWhileSavesFail(7002, "tap trash_can_red.png", "wait");
        Assert.Contains("The form could not be sent. Please try again.", failed);
        Assert.Contains("07700 900412", failed);
        // Closes the error alert so the next test starts without it.
        Run("tap OK", "wait");
    }

    [Fact]
    public void The_childs_profile_is_saved_and_read_back_and_a_required_field_is_checked()
    {
        TestPhone.SignIn();
        OpenForms();
        Run("tap Profile", "wait");

        // Saving while Gender is not set brings the required-field alert. After OK, Select, Male
        // and Done fill it.
        Assert.Contains("Gender is a required field.", Run("tap Male", "wait", "tap Select", "tap Done", "wait", "tap Save Changes", "wait"));
        Run("tap OK", "wait", "tap Select", "wait", "tap Male", "tap Done", "wait");
        Assert.Contains("Your child's details have been sent to the school.", Run("type \"Preferred First Name\" Ollie", "tap Save Changes", "wait"));
        Run("tap OK", "wait");

        ReadAgain();
        // The preferred name typed before the save is read back from the school as the entry
        // "Ollie".
        Assert.Contains("entry \"Ollie\"", Run("tap Profile", "wait"));
    }

    [Fact]
    public void Medical_details_need_the_emergency_consent_are_saved_and_show_the_special_needs()
    {
        TestPhone.SignIn();
        OpenForms();
        // The emergency consent switch starts on, so the tap below turns it off.
        Assert.Contains("switch on", Run("tap Medical Information", "wait"));

        // With the consent off the save is refused. The next run turns it on again and adds an NHS
        // number.
        Assert.Contains("Emergency Consent is a required field.", Run("tap Emergency Consent to School", "tap Save Changes", "wait"));
        Assert.Contains("Your child's details have been sent to the school.", Run("tap OK", "wait", "tap Emergency Consent to School", "type \"NHS Number\" 485 777 9999", "tap Save Changes", "wait"));
        Run("tap OK", "wait");

        ReadAgain();
        var medical = Run("tap Medical Information", "wait");
        Assert.Contains("entry \"485 777 9999\"", medical);
        // The consent switch is read back as on after the save.
        Assert.Contains("switch on", medical);
        Assert.Contains("page SENPage", Run("tap View Special Education Needs", "wait"));
    }

    [Fact]
    public void A_previous_school_and_a_language_are_added_and_kept()
    {
        TestPhone.SignIn();
        OpenForms();

        // Chooses the school with the picker, then fills the two Please Select dates with pick.
        Run("tap Previous Schools", "wait", "tap plus_regular.png", "wait", "tap Select", "wait", "tap Westbury Park Primary", "tap Done", "wait");
        Run("tap Please Select", "wait", "pick 2016-09-01", "tap OK", "wait", "tap Please Select", "wait", "pick 2017-07-20", "tap OK", "wait");
        // A save the school fails says so, and saving again adds the school once.
        Assert.Contains("The form could not be sent. Please try again.", RunWhileSavesFail(7001, "tap Save Changes", "wait"));
        // Assert.Single on the matches shows the failed save added nothing: after it and one good
        // save, the school is listed once.
        Assert.Single(Regex.Matches(Run("tap OK", "wait", "tap Save Changes", "wait"), "Westbury Park Primary"));
        Run("back", "wait", "tap Languages", "wait", "tap plus_regular.png", "wait", "tap Select", "wait", "tap Home language", "tap Done", "wait");
        // Chooses Home language as the type and Welsh as the language, then saves.
        Assert.Contains("Welsh", Run("tap Select", "wait", "tap Welsh", "tap Done", "wait", "tap Save Changes", "wait"));

        ReadAgain();
        Assert.Contains("Westbury Park Primary", Run("tap Previous Schools", "wait"));
        Assert.Contains("Welsh", Run("back", "wait", "tap Languages", "wait"));
    }

    [Fact]
    public void An_address_phone_and_email_are_added_after_the_postcode_lookup_and_the_checks()
    {
        TestPhone.SignIn();
        OpenForms();
        Run("tap Contact Information", "wait", "tap Address", "wait", "tap plus_regular.png", "wait");

        // An unknown postcode brings a "No address found" alert, while BS9 4QJ lists addresses to
        // pick from.
        Assert.Contains("No address found", Run("type \"Post Code\" ZZ1 1ZZ", "wait"));
        Run("tap OK", "wait", "type \"Post Code\" BS9 4QJ", "wait", "tap 16 Orchard Road, Hollybrook, Bristol BS9 4QJ", "tap Done", "wait");
        Assert.Contains("16 Orchard Road", Run("tap Select", "wait", "tap Correspondence", "tap Done", "wait", "tap Save Changes", "wait"));

        Run("back", "wait", "tap Phone", "wait", "tap plus_regular.png", "wait", "tap Select", "wait", "tap Mobile", "tap Done", "wait");
        // A number that is not 8 to 12 digits keeps the page open.
        Assert.Contains("page AddPhoneNumberPage", Run("type Number 12ab", "tap Save Changes", "wait"));
        Assert.Contains("The form could not be sent. Please try again.", RunWhileSavesFail(7001, "type Number 07700900123", "tap Save Changes", "wait"));
        // As with the previous school, the number appears once after a failed save and a good one.
        Assert.Single(Regex.Matches(Run("tap OK", "wait", "tap Save Changes", "wait"), "07700900123"));

        Run("back", "wait", "tap Mail", "wait", "tap plus_regular.png", "wait", "tap Select", "wait", "tap Personal", "tap Done", "wait");
        // Saving with no email typed keeps AddEmailPage open.
        Assert.Contains("page AddEmailPage", Run("tap Save Changes", "wait"));
        Assert.Contains("The form could not be sent. Please try again.", RunWhileSavesFail(7001, "type Email olly@example.org", "tap Save Changes", "wait"));
        Assert.Single(Regex.Matches(Run("tap OK", "wait", "tap Save Changes", "wait"), "olly@example.org"));

        // The address, phone and email are each read back on their own page after reopening.
        ReadAgain();
        Run("tap Contact Information", "wait");
        Assert.Contains("16 Orchard Road", Run("tap Address", "wait"));
        Assert.Contains("07700900123", Run("back", "wait", "tap Phone", "wait"));
        Assert.Contains("olly@example.org", Run("back", "wait", "tap Mail", "wait"));
    }

    [Fact]
    public void The_childs_other_details_are_saved_and_read_back()
    {
        TestPhone.SignIn();
        OpenForms();
        // The travel choice is opened by tapping its current value, Walk, and changed to Bicycle.
        Run("tap Other Details", "wait", "tap Walk", "wait", "tap Bicycle", "tap Done", "wait");

        Assert.Contains("Your child's details have been sent to the school.", Run("type \"Dietary requirements\" Vegetarian", "tap Save Changes", "wait"));
        Run("tap OK", "wait");

        ReadAgain();
        var details = Run("tap Other Details", "wait");
        // The travel choice comes back as the button text "Bicycle".
        Assert.Contains("button \"Bicycle\"", details);
        Assert.Contains("entry \"Vegetarian\"", details);
    }

    [Fact]
    public void The_parents_profile_and_other_details_are_saved_and_read_back()
    {
        TestPhone.SignIn();
        OpenForms();

        // "#2" taps the second element showing that text. The child's Profile comes first, so this
        // opens the parent's.
        Assert.Contains("Your details have been sent to the school.", Run("tap Profile #2", "wait", "type Salutation Jane", "tap Save Changes", "wait"));
        Run("tap OK", "wait");
        // The volunteer switch starts on, so this tap turns it off, which the read-back below
        // finds as "switch off".
        Assert.Contains("Your details have been sent to the school.", Run("tap \"Other Details\" #2", "wait", "tap Happy to volunteer on school trips", "tap Save Changes", "wait"));
        Run("tap OK", "wait");

        ReadAgain();
        Assert.Contains("entry \"Jane\"", Run("tap Profile #2", "wait"));
        Assert.Contains("switch off", Run("back", "wait", "tap \"Other Details\" #2", "wait"));

        // Ngozi's profile as Mrs N Okafor, a contact of Maya's.
        TestPhone.SignIn("ngozi.okafor@example.org", "Kestrel-56", 2);
        OpenForms();
        Assert.Contains("entry \"Ngozi Okafor\"", Run("tap Profile #2", "wait"));
    }

    [Fact]
    public void The_admission_form_steps_through_the_childs_sections_and_stops_at_what_is_missing()
    {
        // The contact index 1 signs in as Sam's second contact, whose admission form is used.
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17", 1);
        OpenForms("Admission Form", "Student Details");
        // The two Next taps pass over sections that need nothing more.
        Run("tap Student Details", "wait", "tap Next", "wait", "tap Next", "wait");

        // Next stops at the first required field left empty, the travel question.
        Assert.Contains("How does your child travel to school? is a required field.", Run("tap Next", "wait"));
        Run("tap OK", "wait", "tap Select", "wait", "tap Bus", "tap Done", "wait", "tap Next", "wait");
        // Deleting the only previous school and pressing Next is refused until one is added back.
        Assert.Contains("Please add previous school", Run("tap trash_can_red.png", "wait", "tap Next", "wait"));
        Run("tap OK", "wait", "tap plus_regular.png", "wait", "tap Select", "wait", "tap St Mary's C of E Primary", "tap Done", "wait", "tap Save Changes", "wait", "tap Next", "wait");
        Assert.Contains("Please add a language", Run("tap trash_can_red.png", "wait", "tap Next", "wait"));
        Run("tap OK", "wait", "tap plus_regular.png", "wait", "tap Select", "wait", "tap First language", "tap Done", "wait");
        Run("tap Select", "wait", "tap English", "tap Done", "wait", "tap Save Changes", "wait", "tap Next", "wait");
        // Removing the address stops Send to School with the "Enter Address" alert.
        Assert.Contains("Enter Address", Run("tap Address", "wait", "tap trash_can_red.png", "wait", "back", "wait", "tap Send to School", "wait"));
        Run("tap OK", "wait");
    }

    [Fact]
    public void Additional_contacts_are_added_updated_and_deleted_and_the_new_one_is_sent_with_the_admission_form()
    {
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17", 1);
        OpenForms("Admission Form", "Contact Details");
        Run("tap Contact Details", "wait", "tap Next", "wait", "tap Next", "wait");

        // Complete is refused while there are fewer than 4 additional contacts.
        Assert.Contains("School requires at least 4 additional contacts.", Run("tap Complete", "wait"));
        // A new contact with no first name is refused at Next.
        Assert.Contains("First Name Required", Run("tap OK", "wait", "tap plus_regular.png", "wait", "tap Next", "wait"));
        Run("tap OK", "wait", "type \"First Name\" Grace", "type \"Last Name\" Adeyemi", "tap Select", "wait", "tap Grandparent", "tap Done", "wait", "tap Next", "wait");
        // The pen opens the contact for editing, and the list then shows the changed first name.
        Assert.Contains("Gracie Adeyemi", Run("tap pen_regular.png", "wait", "type \"First Name\" Gracie", "tap Next", "wait"));
        Run("tap plus_regular.png", "wait", "type \"First Name\" Tom", "type \"Last Name\" Test", "tap Select", "wait", "tap Other", "tap Done", "wait", "tap Next", "wait");
        // The trash removes Gracie, leaving Tom.
        var kept = Run("tap trash_can_red.png", "wait");
        Assert.DoesNotContain("Gracie Adeyemi", kept);
        Assert.Contains("Your details have been sent to the school.", Run("tap Complete", "wait"));
        Run("tap OK", "wait");
        // After Complete, the server's student 7003 has 1 at index 2 of
        // AdmissionFormSubmitStatuses.
        Assert.Equal(1, TestPhone.Server.Services.GetRequiredService<SchoolData>().Student(7003).Array("AdmissionFormSubmitStatuses")[2]!.GetValue<int>());

        ReadAgain("Admission Form");
        Run("tap Contact Details", "wait", "tap Next", "wait", "tap Next", "wait");
        // Tom is still listed after reopening, so the contact sent with the form was kept by the
        // school.
        Assert.Contains("label \"Tom Test\"", Run());
    }
}
