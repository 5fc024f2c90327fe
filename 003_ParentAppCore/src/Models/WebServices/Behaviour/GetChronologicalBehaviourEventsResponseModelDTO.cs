/*
 * Holds one behaviour event for display, mixing plain data fields with view-side values such as an
 * image source and a derived hex colour. Every property is a plain auto-property, so setting one
 * does not itself raise PropertyChanged.
 */
using System;
using System.ComponentModel;


namespace ParentApp.Core.Models.WebServices.Behaviour
{
    public class GetChronologicalBehaviourEventsResponseModelDTO : INotifyPropertyChanged
    {
        public DateTime EventDate { get; set; }
        public DateTime Instant { get; set; }
        public string Owner { get; set; }
        public string EventName { get; set; }
        public string EventColour { get; set; }
        /// <summary>
        /// Computed on each read by prefixing "#": an EventColour of "FF0000" gives "#FF0000", and
        /// a null EventColour gives just "#", because string concatenation treats null as empty.
        /// </summary>
        public string EventColourHex => "#" + EventColour;
        public string EventType { get; set; }
        public int Adjustment { get; set; }
        public string Class { get; set; }
        public string Comments { get; set; }
        public string Subject { get; set; }
        public string SubjectColour { get; set; }
        public string OutcomeName { get; set; }
        public string OutcomeDescription { get; set; }
        public string ActionName { get; set; }
        public string ActionDescription { get; set; }
        public string Witness { get; set; }
        /// <summary>
        /// A MAUI ImageSource, so this model depends on the MAUI Controls library.
        /// </summary>
        public Microsoft.Maui.Controls.ImageSource EventIcon { get; set; }
        public string EventIconColor { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
