/*
 * Copies the school's settings for the student's home, telephone, email and language fields into
 * flags, so the form can show, lock or require each field. The isAdmission argument picks the
 * admission settings or the data collection settings. Each setting is read once, in the
 * constructor. The public setters change only this object afterwards.
 */
using ParentApp.Core.Contracts.Environment;

namespace ParentApp.Core.Models.DataCollection;

/// <summary>
/// Which of the student's contact details the form shows, lets the parent change, and requires,
/// as the school has set them for data collection or for admission.
/// </summary>
public class DataCollectionStudentConfiguration : DataCollectionConfiguration
{
    /// <summary>
    /// The base constructor runs before this body, with the same configurations and isAdmission.
    /// </summary>
    public DataCollectionStudentConfiguration(ISchoolConfiguration configurations, bool isAdmission) : base(configurations, isAdmission)
    {
        QUALEDORStudentDetailsHomeVisible = configurations.QUALEDORStudentDetailsHomeVisible(isAdmission);
        QUALEDORStudentDetailsHomeEditable = configurations.QUALEDORStudentDetailsHomeEditable(isAdmission);
        QUALEDORStudentDetailsHomeRequired = configurations.QUALEDORStudentDetailsHomeRequired(isAdmission);
        // The telephone, email and language flags are read from the student's personal settings
        // but stored under Details names.
        QUALEDORStudentDetailsTelephoneVisible = configurations.QUALEDORStudentPersonalTelephoneVisible(isAdmission);
        QUALEDORStudentDetailsTelephoneEditable = configurations.QUALEDORStudentPersonalTelephoneEditable(isAdmission);
        QUALEDORStudentDetailsTelephoneRequired = configurations.QUALEDORStudentPersonalTelephoneRequired(isAdmission);
        QUALEDORStudentDetailsEmailVisible = configurations.QUALEDORStudentPersonalEmailVisible(isAdmission);
        QUALEDORStudentDetailsEmailEditable = configurations.QUALEDORStudentPersonalEmailEditable(isAdmission);
        QUALEDORStudentDetailsEmailRequired = configurations.QUALEDORStudentPersonalEmailRequired(isAdmission);
        // Language has only an editable flag; no visible or required setting is read for it.
        QUALEDORStudentDetailsLanguageEditable = configurations.QUALEDORStudentPersonalLanguageEditable(isAdmission);
    }

    public bool QUALEDORStudentDetailsHomeVisible { get; set; }
    public bool QUALEDORStudentDetailsHomeEditable { get; set; }
    public bool QUALEDORStudentDetailsHomeRequired { get; set; }
    public bool QUALEDORStudentDetailsTelephoneVisible { get; set; }
    public bool QUALEDORStudentDetailsTelephoneEditable { get; set; }
    public bool QUALEDORStudentDetailsTelephoneRequired { get; set; }
    public bool QUALEDORStudentDetailsEmailVisible { get; set; }
    public bool QUALEDORStudentDetailsEmailEditable { get; set; }
    public bool QUALEDORStudentDetailsEmailRequired { get; set; }
    public bool QUALEDORStudentDetailsLanguageEditable { get; set; }
}
