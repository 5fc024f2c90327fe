/*
 * Maps a calendar response, whose three result sets arrive under the generic JSON keys Table,
 * Table1 and Table2, onto named collections of days, day types and events.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace ParentApp.Core.Models.WebServices.Curriculum;

public class AcademicCalendarDTO : INotifyPropertyChanged
{
    /// <summary>
    /// Newtonsoft binds by this attribute name, so renaming the C# property does not change the
    /// JSON key.
    /// </summary>
    [JsonProperty("Table")]
    public ICollection<CalendarDayDTO> CalendarDays { get; set; }

    [JsonProperty("Table1")]
    public ICollection<CalendarDayTypeDTO> CalendarDayTypes { get; set; }

    [JsonProperty("Table2")]
    public ICollection<CalendarEventDTO> CalendarEvents { get; set; }

    public event PropertyChangedEventHandler PropertyChanged;
}
