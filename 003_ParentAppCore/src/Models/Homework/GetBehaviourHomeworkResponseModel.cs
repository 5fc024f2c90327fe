/*
 * Holds one behaviour homework entry and builds display values from it. It formats the event date
 * as an ordinal day, month name and year, and turns the hex subject colour into a Color.
 */
using Microsoft.Maui.Graphics;

namespace ParentApp.Core.Models.Homework;
/// <summary>
/// Model class to represent behaviour homework response
/// 
/// ./ParentApp.Core/Models/Homework/GetBehaviourHomeworkResponseModel.cs
/// </summary>
public class GetBehaviourHomeworkResponseModel
{
    public string EventName { get; set; } = default!;
    public string EventDescription { get; set; } = default!;
    public DateTime EventDate { get; set; } = default!;
    public string Owner { get; set; } = default!;
    public string Comments { get; set; } = default!;
    public string Subject { get; set; } = default!;
    public string SubjectColour { get; set; } = default!;
    public string SchoolName { get; set; } = default!;
    public int SchoolID { get; set; } = default!;

    public string EventDateString
    {
        get
        {
            var dateStr = EventDate.Day.ToString();

            // Days not listed here take "th", including 11, 12 and 13: 22 gives "22nd" but 12
            // gives "12th".
            switch (EventDate.Day)
            {
                case 1:
                case 21:
                case 31:
                    dateStr += "st";
                    break;
                case 2:
                case 22:
                    dateStr += "nd";
                    break;
                case 3:
                case 23:
                    dateStr += "rd";
                    break;
                default:
                    dateStr += "th";
                    break;
            }

            // The month name follows the current culture, while the suffix is always English: in
            // an English culture, 3 March 2024 gives "3rd March 2024".
            dateStr += " "
                      + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(EventDate.Month)
                      + " "
                      + EventDate.ToString("yyyy");
                     
            return dateStr;
        }
    }



    public Color SubjectColorFormatted
    {
        get
        {
            // Accepts the colour with or without a leading "#", so "FF0000" and "#FF0000" both
            // give red. A null SubjectColour throws here.
            if (!SubjectColour.StartsWith("#"))
            {
                return Color.FromArgb("#" + SubjectColour);
            }
            else
            {
                return Color.FromArgb(SubjectColour);
            }
        }
    }
}
