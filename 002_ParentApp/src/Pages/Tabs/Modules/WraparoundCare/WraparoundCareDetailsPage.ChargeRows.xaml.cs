/*
 * Supplies the club-charge row template and a resource lookup for the wraparound care details
 * page. Each row is a horizontal layout of an icon, a description and a right-aligned cost, all
 * bound to the charge item. Tapping a row runs the page model's ClubChargeSelectedCommand with
 * that item. Both labels get their font family through GetResourceString, which checks page
 * resources before application resources.
 */
#pragma warning disable CS0169

using AppFramework.Core.Constants;
using AppFramework.Pages.Base;

using CommunityToolkit.Maui.Views;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
using ParentApp.Core.PageModels.Tabs.Modules.WraparoundCare;
using ParentApp.Pages.Tabs.Modules.OutstandingPayments;

using static Microsoft.Maui.Controls.Button;

using Rect = Microsoft.Maui.Graphics.Rect;

namespace ParentApp.Pages.Tabs.Modules.WraparoundCare
{

	/// <summary>
	/// View a child's WraparoundCare details.
	/// </summary>
	public partial class WraparoundCareDetailsPage : ContentPageBase
	{
		/// <summary>
		/// Builds the row shown for each club charge.
		/// </summary>
		private DataTemplate CreateClubChargeItemTemplate()
		{
			// The factory runs once per displayed item, so each row gets its own layout and tap
			// recognizer.
			return new DataTemplate(() =>
			{
				var layout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Margin = new Thickness(0, 8, 0, 0)
				};

				var tapGestureRecognizerSelectStudent = new TapGestureRecognizer
				{
					StyleId = "TapGestureRecognizerSelectStudent"
				};
				// The row's binding context is the charge item, so the command is found on the
				// nearest ancestor whose binding context is the page model.
				tapGestureRecognizerSelectStudent.SetBinding(
					TapGestureRecognizer.CommandProperty,
					new Binding(
						"ClubChargeSelectedCommand",
						source: new RelativeBindingSource(
							RelativeBindingSourceMode.FindAncestorBindingContext,
							typeof(WraparoundCareDetailsPageModel))));
				// Binding to "." passes the whole charge item as the command parameter.
				tapGestureRecognizerSelectStudent.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				layout.GestureRecognizers.Add(tapGestureRecognizerSelectStudent);

				var icon = new Image();
				icon.SetBinding(Image.SourceProperty, new Binding("Icon"));
				layout.Children.Add(icon);

				var descriptionLabel = new Label
				{
					FontSize = 12
				};
				descriptionLabel.SetBinding(Label.TextProperty, new Binding("ChargeNameDescription"));
				descriptionLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray600");
				descriptionLabel.FontFamily = GetResourceString("FontMedium");
				layout.Children.Add(descriptionLabel);

				var costLabel = new Label
				{
					FontSize = 12,
					HorizontalOptions = LayoutOptions.EndAndExpand
				};
				// A Cost of 3.5 shows as "£3.50".
				costLabel.SetBinding(Label.TextProperty, new Binding("Cost", stringFormat: "£{0:F2}"));
				costLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray600");
				costLabel.FontFamily = GetResourceString("FontMedium");
				layout.Children.Add(costLabel);

				return layout;
			});
		}

		private string GetResourceString(string key)
		{
			// When Application.Current is null, the null-coalescing check counts the key as not
			// found.
			if (Resources.TryGetValue(key, out var value)
				|| (Application.Current?.Resources.TryGetValue(key, out value) ?? false))
			{
				// A stored value that is not a string yields null.
				return value as string;
			}

			return null;
		}
	}
}
