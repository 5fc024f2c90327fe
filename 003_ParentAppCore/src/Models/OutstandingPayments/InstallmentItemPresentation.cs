using System;
using System.Runtime.CompilerServices;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;
namespace ParentApp.Core.Models.OutstandingPayments;
public class InstallmentItemPresentation : System.ComponentModel.INotifyPropertyChanged
{
private
OutstandingInstallmentItem
__backing__InstallmentItem;
private bool
__backing__IsSelected;
private bool __backing__IsInBasket;
private string __backing__DisplayOrderStatus;
private string
__backing__StatusColor;
private bool __backing__IsDueDateColumnVisible;
public
OutstandingInstallmentItem InstallmentItem
{
get
{
return
__backing__InstallmentItem;
}
set
{
if
(object.Equals(__backing__InstallmentItem,
value))
{
return;
}
__backing__InstallmentItem = value;
OnPropertyChanged();
}
}
public
bool IsSelected
{
get
{
return
__backing__IsSelected;
}
set
{
if
(__backing__IsSelected != value)
{
__backing__IsSelected = value;
OnPropertyChanged(nameof(IconImage));
OnPropertyChanged();
}
}
}
public bool IsInBasket
{
get
{
return __backing__IsInBasket;
}
set
{
if (__backing__IsInBasket != value)
{
__backing__IsInBasket = value;
OnPropertyChanged(nameof(IconImage));
OnPropertyChanged();
}
}
}
public string
IconImage
{
get
{
if (IsInBasket)
{
return
"calendar_clock_regular_r500.png";
}
if (IsSelected)
{
return "circle_check_solid_e500.png";
}
return
"circle_small_light_bg300.png";
}
}
public string
DisplayOrderStatus
{
get
{
return
__backing__DisplayOrderStatus;
}
set
{
if
(string.Equals(__backing__DisplayOrderStatus,
value, StringComparison.Ordinal))
{
return;
}
__backing__DisplayOrderStatus = value;
OnPropertyChanged();
}
}
public string
StatusColor
{
get
{
return
__backing__StatusColor;
}
set
{
if
(string.Equals(__backing__StatusColor,
value, StringComparison.Ordinal))
{
return;
}
__backing__StatusColor = value;
OnPropertyChanged();
}
}
public bool
IsDueDateColumnVisible
{
get
{
return
__backing__IsDueDateColumnVisible;
}
set
{
if
(__backing__IsDueDateColumnVisible != value)
{
__backing__IsDueDateColumnVisible = value;
OnPropertyChanged();
}
}
}
public event
System.ComponentModel.PropertyChangedEventHandler
PropertyChanged;
protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
{
OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
}
[System.CodeDom.Compiler.GeneratedCode("PropertyChanged.Fody",
"4.1.0.0"), global::System.Diagnostics.DebuggerNonUserCode]
protected void OnPropertyChanged(global::System.ComponentModel.PropertyChangedEventArgs
eventArgs)
{
System.ComponentModel.PropertyChangedEventHandler propertyChanged =
PropertyChanged;
if (propertyChanged != null)
{
propertyChanged.Invoke(this, eventArgs);
}
}
}
