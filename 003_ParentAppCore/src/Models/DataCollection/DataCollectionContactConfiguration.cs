/*
 * Copies the school's settings for a contact's details into plain boolean properties that a
 * contact form can bind to. The class covers ten details: title, salutation, relationship,
 * priority, telephone, home, email, honours, armed forces membership and preferred consent. Each
 * detail gets three flags: visible, editable and required. Every flag is read once, in the
 * constructor, from ISchoolConfiguration using the isAdmission choice, so an admission form and a
 * data collection form can differ. The base class receives the same two arguments.
 */
using ParentApp.Core.Contracts.Environment;

namespace ParentApp.Core.Models.DataCollection;

/// <summary>
/// Which of the contact's details the form shows, lets the parent change, and requires, as the
/// school has set them for data collection or for admission.
/// </summary>
public class DataCollectionContactConfiguration : DataCollectionConfiguration
{
    /// <summary>
    /// Every line here calls into configurations, so it must not be null. The flags are a snapshot
    /// taken at this moment. A later change in the school configuration does not reach an instance
    /// that already exists; a new one has to be built.
    /// </summary>
    public DataCollectionContactConfiguration(ISchoolConfiguration configurations, bool isAdmission) : base(configurations, isAdmission)
    {
        // The flags come in groups of three per detail, always in the order Visible, Editable,
        // Required. A detail added later needs both its properties and its lines here. Otherwise
        // its flags keep the bool default of false, which means hidden, read-only and optional.
        QUALEDORContactDetailsTitleVisible = configurations.QUALEDORContactDetailsTitleVisible(isAdmission);
        QUALEDORContactDetailsTitleEditable = configurations.QUALEDORContactDetailsTitleEditable(isAdmission);
        QUALEDORContactDetailsTitleRequired = configurations.QUALEDORContactDetailsTitleRequired(isAdmission);
        QUALEDORContactDetailsSalutationVisible = configurations.QUALEDORContactDetailsSalutationVisible(isAdmission);
        QUALEDORContactDetailsSalutationEditable = configurations.QUALEDORContactDetailsSalutationEditable(isAdmission);
        QUALEDORContactDetailsSalutationRequired = configurations.QUALEDORContactDetailsSalutationRequired(isAdmission);
        QUALEDORContactDetailsRelationshipVisible = configurations.QUALEDORContactDetailsRelationshipVisible(isAdmission);
        QUALEDORContactDetailsRelationshipEditable = configurations.QUALEDORContactDetailsRelationshipEditable(isAdmission);
        QUALEDORContactDetailsRelationshipRequired = configurations.QUALEDORContactDetailsRelationshipRequired(isAdmission);
        QUALEDORContactDetailsPriorityVisible = configurations.QUALEDORContactDetailsPriorityVisible(isAdmission);
        QUALEDORContactDetailsPriorityEditable = configurations.QUALEDORContactDetailsPriorityEditable(isAdmission);
        QUALEDORContactDetailsPriorityRequired = configurations.QUALEDORContactDetailsPriorityRequired(isAdmission);
        QUALEDORContactDetailsTelephoneVisible = configurations.QUALEDORContactDetailsTelephoneVisible(isAdmission);
        QUALEDORContactDetailsTelephoneEditable = configurations.QUALEDORContactDetailsTelephoneEditable(isAdmission);
        QUALEDORContactDetailsTelephoneRequired = configurations.QUALEDORContactDetailsTelephoneRequired(isAdmission);
        QUALEDORContactDetailsHomeVisible = configurations.QUALEDORContactDetailsHomeVisible(isAdmission);
        QUALEDORContactDetailsHomeEditable = configurations.QUALEDORContactDetailsHomeEditable(isAdmission);
        QUALEDORContactDetailsHomeRequired = configurations.QUALEDORContactDetailsHomeRequired(isAdmission);
        QUALEDORContactDetailsEmailVisible = configurations.QUALEDORContactDetailsEmailVisible(isAdmission);
        QUALEDORContactDetailsEmailEditable = configurations.QUALEDORContactDetailsEmailEditable(isAdmission);
        QUALEDORContactDetailsEmailRequired = configurations.QUALEDORContactDetailsEmailRequired(isAdmission);
        QUALEDORContactDetailsHonoursVisible = configurations.QUALEDORContactDetailsHonoursVisible(isAdmission);
        QUALEDORContactDetailsHonoursEditable = configurations.QUALEDORContactDetailsHonoursEditable(isAdmission);
        QUALEDORContactDetailsHonoursRequired = configurations.QUALEDORContactDetailsHonoursRequired(isAdmission);
        QUALEDORContactDetailsMemberArmedForcesVisible = configurations.QUALEDORContactDetailsMemberArmedForcesVisible(isAdmission);
        QUALEDORContactDetailsMemberArmedForcesEditable = configurations.QUALEDORContactDetailsMemberArmedForcesEditable(isAdmission);
        QUALEDORContactDetailsMemberArmedForcesRequired = configurations.QUALEDORContactDetailsMemberArmedForcesRequired(isAdmission);
        QUALEDORContactDetailsPreferredConsentVisible = configurations.QUALEDORContactDetailsPreferredConsentVisible(isAdmission);
        QUALEDORContactDetailsPreferredConsentEditable = configurations.QUALEDORContactDetailsPreferredConsentEditable(isAdmission);
        QUALEDORContactDetailsPreferredConsentRequired = configurations.QUALEDORContactDetailsPreferredConsentRequired(isAdmission);
    }

    /// <summary>
    /// These are plain auto-properties that raise no change notification. A caller can override a
    /// flag after construction, but a view that has already bound to it will not see the new value.
    /// </summary>
    public bool QUALEDORContactDetailsTitleVisible { get; set; }
    public bool QUALEDORContactDetailsTitleEditable { get; set; }
    public bool QUALEDORContactDetailsTitleRequired { get; set; }
    public bool QUALEDORContactDetailsSalutationVisible { get; set; }
    public bool QUALEDORContactDetailsSalutationEditable { get; set; }
    public bool QUALEDORContactDetailsSalutationRequired { get; set; }
    public bool QUALEDORContactDetailsRelationshipVisible { get; set; }
    public bool QUALEDORContactDetailsRelationshipEditable { get; set; }
    public bool QUALEDORContactDetailsRelationshipRequired { get; set; }
    public bool QUALEDORContactDetailsPriorityVisible { get; set; }
    public bool QUALEDORContactDetailsPriorityEditable { get; set; }
    public bool QUALEDORContactDetailsPriorityRequired { get; set; }
    public bool QUALEDORContactDetailsTelephoneVisible { get; set; }
    public bool QUALEDORContactDetailsTelephoneEditable { get; set; }
    public bool QUALEDORContactDetailsTelephoneRequired { get; set; }
    public bool QUALEDORContactDetailsHomeVisible { get; set; }
    public bool QUALEDORContactDetailsHomeEditable { get; set; }
    public bool QUALEDORContactDetailsHomeRequired { get; set; }
    public bool QUALEDORContactDetailsEmailVisible { get; set; }
    public bool QUALEDORContactDetailsEmailEditable { get; set; }
    public bool QUALEDORContactDetailsEmailRequired { get; set; }
    public bool QUALEDORContactDetailsHonoursVisible { get; set; }
    public bool QUALEDORContactDetailsHonoursEditable { get; set; }
    public bool QUALEDORContactDetailsHonoursRequired { get; set; }
    public bool QUALEDORContactDetailsMemberArmedForcesVisible { get; set; }
    public bool QUALEDORContactDetailsMemberArmedForcesEditable { get; set; }
    public bool QUALEDORContactDetailsMemberArmedForcesRequired { get; set; }
    public bool QUALEDORContactDetailsPreferredConsentVisible { get; set; }
    public bool QUALEDORContactDetailsPreferredConsentEditable { get; set; }
    public bool QUALEDORContactDetailsPreferredConsentRequired { get; set; }
}
