/*
 * Bottom sheet that turns each of its three button taps into its own string message on the shared
 * default weak-reference messenger, so whichever recipient has registered for string messages
 * decides what each tap does.
 */
#nullable disable
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Controls.Xaml.Diagnostics;
using BottomSheetControl = AppFramework.Controls.BottomSheet;
using AppFrameworkControl = AppFramework.Controls;

namespace ParentApp.Views.ParentsEvening;

public partial class BookingOptionsView : AppFramework.Controls.BottomSheet.WelnelorBottomSheet
{
	public BookingOptionsView()
	{
		InitializeComponent();
	}

	private void ButtonMessageTeacher_OnClicked(object sender, EventArgs e)
	{
		// The message text is the only key. Recipients must match this exact string, so renaming
		// it breaks the link without any compile error.
		CommunityToolkit.Mvvm.Messaging.IMessengerExtensions.Send<string>((CommunityToolkit.Mvvm.Messaging.IMessenger)CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default, "BookingOptionsView_OnMessageTeacherTapped");
	}

	private void ButtonCancelBooking_OnClicked(object sender, EventArgs e)
	{
		CommunityToolkit.Mvvm.Messaging.IMessengerExtensions.Send<string>((CommunityToolkit.Mvvm.Messaging.IMessenger)CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default, "BookingOptionsView_OnCancelBookingTapped");
	}

	private void ButtonCancel_OnClicked(object sender, EventArgs e)
	{
		// This carries a separate string from the cancel-booking message above, so receivers can
		// tell the two taps apart.
		CommunityToolkit.Mvvm.Messaging.IMessengerExtensions.Send<string>((CommunityToolkit.Mvvm.Messaging.IMessenger)CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default, "BookingOptionsView_OnCancelTapped");
	}
}
