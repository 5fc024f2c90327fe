/*
 * Shows a rating as a row of star images, filled ones first and then unfilled ones up to five,
 * rebuilt from scratch whenever the integer rating changes. The public Rating is a string that is
 * converted to and from the stored int.
 */
using System;
using Microsoft.Maui.Controls;


namespace AppFramework.Controls
{
    public class WelnelorStarRating : ContentView
    {
        /// <summary>
        /// Created in the constructor before any rating can be set, so the change callback can use
        /// it.
        /// </summary>
        private StackLayout _stackLayout;
        public static readonly BindableProperty RatingProperty = BindableProperty.Create(
                propertyName: nameof(Rating),
                returnType: typeof(int),
                declaringType: typeof(WelnelorStarRating),
                defaultValue: 0,
                propertyChanged: OnRatingChanged);
       
        /// <summary>
        /// Setting "3" stores 3 and redraws; non-numeric text makes Convert.ToInt32 throw, and null
        /// becomes 0.
        /// </summary>
        public string Rating
        {
            get => GetValue(RatingProperty)?.ToString();
            set
            {
                // Equal text returns early, so setting "0" on a new control draws nothing, because
                // the default 0 never triggers the callback.
                if (string.Equals(Rating, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetValue(RatingProperty, Convert.ToInt32(value));
                OnPropertyChanged();
            }
        }
        static void OnRatingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is WelnelorStarRating starRating)
            {
                var rating = (int)newValue;
                starRating._stackLayout.Children.Clear();
                for (int i = 0; i < rating; i++)
                {
                    Image image = new Image
                    {
                        Source = "star_filled_amber.png" // Filled star
                    };
                    starRating._stackLayout.Children.Add(image);
                }
                // With a rating above 5 this loop runs no times, so only the filled stars are
                // shown; for example, 7 gives seven.
                for (int i = 0; i < 5 - rating; i++)
                {
                    Image image = new Image
                    {
                        Source = "star_amber.png" // Unfilled star
                    };
                    starRating._stackLayout.Children.Add(image);
                }
            }

        }
        public WelnelorStarRating()
        {
            // Initialize StackLayout
            _stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            // Set the content of the ContentView
            Content = _stackLayout;
        }
    }

}
