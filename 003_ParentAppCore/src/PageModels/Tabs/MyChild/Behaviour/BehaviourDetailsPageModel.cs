/*
 * Shows one behaviour event, passed in through the navigation query, as a few header fields plus
 * an ordered list of label and value rows. ApplyQueryAttributes must run before InitializeAsync.
 * InitializeAsync fetches the event table configuration, keeps the active entries sorted by
 * PositionFromTop, and matches each FieldName against the event DTO. Teacher, Date, Subject and
 * Class fill their own properties and turn on their visibility flags. The other known fields
 * become BehaviourDetail rows titled with DisplayedName.
 */
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Behaviour;
using ParentApp.Core.Models.WebServices.Behaviour;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ParentApp.Core.PageModels.Tabs.MyChild.Behaviour;

public class BehaviourDetailsPageModel : PageModelBase
{
    private readonly IEventRecordsDataServices _eventRecordsDataServices;
    private ICollection<BehaviourDetail> _behaviourDetails;
    private string _teacher;
    
    public ICollection<BehaviourDetail> BehaviourDetails
    {
        get => _behaviourDetails;
        set
        {
            // Static Equals falls back to the instance Equals, and List does not override it, so
            // only reassigning the same instance is skipped.
            if (Equals(_behaviourDetails, value))
                return;

            _behaviourDetails = value;
            OnPropertyChanged(nameof(BehaviourDetails));
        }
    }

    public string Teacher
    {
        get => _teacher;
        set
        {
            // The comparison is ordinal, so values that differ only in case still count as a
            // change and notify.
            if (string.Equals(_teacher, value, StringComparison.Ordinal))
                return;

            _teacher = value;
            OnPropertyChanged(nameof(Teacher));
        }
    }

    /// <summary>
    /// Each Is*Visible flag starts false and is only ever set to true here, so a header field
    /// missing from the active configuration stays hidden.
    /// </summary>
    private bool _isTeacherVisible;
    public bool IsTeacherVisible
    {
        get => _isTeacherVisible;
        set
        {
            if (_isTeacherVisible == value)
                return;

            _isTeacherVisible = value;
            OnPropertyChanged(nameof(IsTeacherVisible));
        }
    }

    private string _eventDate;
    public string EventDate
    {
        get => _eventDate;
        set
        {
            if (string.Equals(_eventDate, value, StringComparison.Ordinal))
                return;

            _eventDate = value;
            OnPropertyChanged(nameof(EventDate));
        }
    }

    private bool _isEventDateVisible;
    public bool IsEventDateVisible
    {
        get => _isEventDateVisible;
        set
        {
            if (_isEventDateVisible == value)
                return;

            _isEventDateVisible = value;
            OnPropertyChanged(nameof(IsEventDateVisible));
        }
    }

    private string _className;
    public string ClassName
    {
        get => _className;
        set
        {
            if (string.Equals(_className, value, StringComparison.Ordinal))
                return;

            _className = value;
            OnPropertyChanged(nameof(ClassName));
        }
    }

    private bool _isClassNameVisible;
    public bool IsClassNameVisible
    {
        get => _isClassNameVisible;
        set
        {
            if (_isClassNameVisible == value)
                return;

            _isClassNameVisible = value;
            OnPropertyChanged(nameof(IsClassNameVisible));
        }
    }

    private string _subject;
    public string Subject
    {
        get => _subject;
        set
        {
            if (string.Equals(_subject, value, StringComparison.Ordinal))
                return;

            _subject = value;
            OnPropertyChanged(nameof(Subject));
        }
    }

    private bool _isSubjectVisible;
    public bool IsSubjectVisible
    {
        get => _isSubjectVisible;
        set
        {
            if (_isSubjectVisible == value)
                return;

            _isSubjectVisible = value;
            OnPropertyChanged(nameof(IsSubjectVisible));
        }
    }

    /// <summary>
    /// The event shown on the page, set by ApplyQueryAttributes and read throughout
    /// InitializeAsync.
    /// </summary>
    private GetChronologicalBehaviourEventsResponseModelDTO _eventsResponseModelDTO;
    public BehaviourDetailsPageModel(IPageService pageService, IEventRecordsDataServices eventRecordsDataServices)
    {
        _eventRecordsDataServices = eventRecordsDataServices;
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // The query must hold the key "eventsResponseModelDTO" with this DTO type. A missing key
        // throws KeyNotFoundException and any other type throws InvalidCastException.
        _eventsResponseModelDTO = (GetChronologicalBehaviourEventsResponseModelDTO)query["eventsResponseModelDTO"];
    }

    /// <summary>
    /// If no DTO has been set, the first matching field dereferences null and the exception ends in
    /// the catch below.
    /// </summary>
    public override async Task InitializeAsync()
    {
        try
        {
            // Inactive entries are dropped and the rest are sorted ascending by PositionFromTop,
            // which fixes both the row order and which header fields appear.
            List<EventTableConfigurationDTO> eventTableConfigurationDTO = (await _eventRecordsDataServices.GetEventsTableConfigurationAsync(null))
                .Where(e => e.Active)
                .OrderBy(e => e.PositionFromTop)
                .ToList();

            List<BehaviourDetail> eventDetailList = new List<BehaviourDetail>();
            
            foreach (EventTableConfigurationDTO eachConfig in eventTableConfigurationDTO)
            {
                // Title comes from the configured display name, and the switch fills Description.
                BehaviourDetail behaviour = new BehaviourDetail()
                {
                    Title = eachConfig.DisplayedName,
                };
                
                // Header cases use continue so they never reach the row list. Row cases use break
                // so the row goes on to the empty check. A FieldName with no case leaves
                // Description null, so that entry is dropped.
                switch (eachConfig.FieldName)
                {
                    case "Teacher":
                        {
                            this.Teacher = _eventsResponseModelDTO.Owner;
                            this.IsTeacherVisible = true;
                            continue;
                        }
                    case "Date":
                        {
                            // Two-digit day, full month name and four-digit year, in the current
                            // culture.
                            this.EventDate = _eventsResponseModelDTO.EventDate.ToString("dd MMMM yyyy");
                            this.IsEventDateVisible = true;
                            continue;
                        }
                    case "Subject":
                        {
                            this.Subject = _eventsResponseModelDTO.Subject;
                            this.IsSubjectVisible = true;
                            continue;
                        }
                    case "Comment":
                        {
                            behaviour.Description = _eventsResponseModelDTO.Comments;
                            break;
                        }
                    case "Event":
                        {
                            behaviour.Description = _eventsResponseModelDTO.EventName;
                            break;
                        }
                    case "Outcome":
                        {
                            behaviour.Description = _eventsResponseModelDTO.OutcomeName;
                            break;
                        }
                    case "ActionDescription":
                        {
                            behaviour.Description = _eventsResponseModelDTO.ActionDescription;
                            break;
                        }
                    case "Action":
                        {
                            behaviour.Description = _eventsResponseModelDTO.ActionName;
                            break;
                        }
                    case "ActionDate":
                        {
                            // The "f" standard format gives the long date with a short time in the
                            // current culture.
                            behaviour.Description = _eventsResponseModelDTO.Instant.ToString("f");
                            break;
                        }
                    case "Class":
                        {
                            this.ClassName = _eventsResponseModelDTO.Class;
                            this.IsClassNameVisible = true;
                            continue;
                        }
                    case "OutcomeDescription":
                        {
                            behaviour.Description = _eventsResponseModelDTO.OutcomeDescription;
                            break;
                        }
                    case "Witness":
                        {
                            behaviour.Description = _eventsResponseModelDTO.Witness;
                            break;
                        }

                }
                // Rows with a null or empty value are left out. Example: active Teacher (position
                // 1), Comment (2, comments "Late") and Witness (3, empty) give a visible Teacher
                // header and a single row titled with Comment's DisplayedName that reads "Late".
                if (!string.IsNullOrEmpty(behaviour.Description))
                    eventDetailList.Add(behaviour);
            }
            
            // The list is assigned once, after the loop, so the view gets a single notification.
            // If an exception occurs this line is skipped and the earlier rows stay.
            this.BehaviourDetails = eventDetailList;
        }
        catch (Exception ex)
        {
            // A failure in the service call or in reading the DTO is logged and swallowed here.
            // Header properties set before the failure keep their new values.
            this.LogException(ex);
        }
    }
}
