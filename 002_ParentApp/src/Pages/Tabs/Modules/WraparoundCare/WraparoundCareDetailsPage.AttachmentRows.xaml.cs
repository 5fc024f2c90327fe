/*
 * Builds the row template for one attachment: a tinted icon tile on the left, the file name in the
 * middle, and an open icon on the right. Each row's binding context is one attachment item, so it
 * must expose FileName as ClubAttachmentDTO does. Tapping the open icon runs
 * PresentAttachedDocumentCommand from the enclosing page model, passing the row's item.
 */
using AppFramework.Controls.Chip;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
using ParentApp.Core.PageModels.Tabs.Modules.WraparoundCare;

namespace ParentApp.Pages.Tabs.Modules.WraparoundCare;

public partial class WraparoundCareDetailsPage : AppFramework.Pages.Base.ContentPageBase
{
    /// <summary>
    /// Each call of the factory builds a new tree, so every row owns its controls. Icon colors are
    /// read once from Resources and won't follow later changes, unlike the tile background.
    /// </summary>
    private DataTemplate LoadDataTemplate() =>
        new DataTemplate(() =>
        {
            // Auto, Star, Auto lets the middle column take the leftover width, so long names
            // truncate instead of pushing the open icon out.
            Grid mainGrid = new Grid()
            {
                RowSpacing = 8,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            Border attachmentIconFrame = new Border()
            {
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 40,
                HeightRequest = 40,
                Padding = new Thickness(12),
                Content = new Image()
                {
                    Source = new FontImageSource()
                    {
                        Color = (Color)Resources["PrimaryBlue500"],
                        FontFamily = "Regular",
                        Glyph = "\uF0F6",
                        Size = 16
                    }
                }
            };
            attachmentIconFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBlue50");
            mainGrid.Children.Add(attachmentIconFrame);

            Label attachmentNameLabel = new Label()
            {
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1
            };
            // The path resolves against the row's item, not the page model.
            attachmentNameLabel.SetBinding(Label.TextProperty, nameof(ClubAttachmentDTO.FileName));
            Grid.SetColumn(attachmentNameLabel, 1);
            mainGrid.Children.Add(attachmentNameLabel);

            Grid openIconGrid = new Grid()
            {
                Children =
                {
                    new Image()
                    {
                        VerticalOptions = LayoutOptions.Center,
                        Source = new FontImageSource()
                        {
                            Color = (Color)Resources["PrimaryBlue500"],
                            FontFamily = "Regular",
                            Glyph = "\uF0ED",
                            Size = 16
                        }
                    }
                }
            };
            Grid.SetColumn(openIconGrid, 2);
            // Column 2 keeps the open icon at the row's right edge.
            mainGrid.Add(openIconGrid, 2);

            // Invisible touch button on top of the open icon
            Button tapButton = new Button()
            {
                BackgroundColor = Colors.Transparent
            };
            // "." passes the whole attachment item as the parameter.
            tapButton.SetBinding(Button.CommandParameterProperty, ".");
            // The row's context is the attachment, so the command comes from the nearest ancestor
            // whose binding context is the page model.
            tapButton.SetBinding(Button.CommandProperty, new Binding
            {
                Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(WraparoundCareDetailsPageModel)),
                Path = nameof(WraparoundCareDetailsPageModel.PresentAttachedDocumentCommand)
            });
            // It is added after the image, so it sits on top and catches taps only within the
            // icon's cell.
            openIconGrid.Add(tapButton);
            return mainGrid;
        });
}
