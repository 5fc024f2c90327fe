using System;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
namespace ParentApp.Core.Models.ParentsEvening;
public class ParentsEveningBooking : System.ComponentModel.INotifyPropertyChanged
{
private int
__backing__ParentsEveningId;
private int __backing__AppointmentId;
private string __backing__StaffName;
private int
__backing__StaffId;
private string __backing__Subject;
private int
__backing__SubjectId;
private string __backing__Location;
private DateTime
__backing__AppointmentDate;
private bool __backing__IsBooked;
private
ImageSource __backing__PersonPhoto;
private bool
__backing__IsPersonPhotoVisible;
private bool __backing__IsMessagingEnabled;
private bool
__backing__IsOptionsButtonVisible;
public int ParentsEveningId
{
 get
{
return
__backing__ParentsEveningId;
}
 set
{
 if (
__backing__ParentsEveningId != value)
{
__backing__ParentsEveningId
= value;
OnPropertyChanged();
}
}
}
public int AppointmentId
{
get
{
return
__backing__AppointmentId;
}
set
{
if
(__backing__AppointmentId != value)
{
__backing__AppointmentId = value;
OnPropertyChanged();
}
}
}
public string StaffName
{
get
{
return
__backing__StaffName;
}
set
{
if
(string.Equals(__backing__StaffName,
value, StringComparison.Ordinal))
{
return;
}
__backing__StaffName = value;
OnPropertyChanged();
}
}
public int StaffId
{
get
{
return
__backing__StaffId;
}
set
{
if
(__backing__StaffId != value)
{
__backing__StaffId = value;
OnPropertyChanged();
}
}
}
public string Subject
{
get
{
return
__backing__Subject;
}
set
{
if
(string.Equals(__backing__Subject, value,
StringComparison.Ordinal))
{
return;
}
__backing__Subject = value;
OnPropertyChanged();
}
}
public int SubjectId
{
get
{
return
__backing__SubjectId;
}
set
{
if
(__backing__SubjectId != value)
{
__backing__SubjectId = value;
OnPropertyChanged();
}
}
}
public string Location
{
get
{
return
__backing__Location;
}
set
{
if (string.Equals(__backing__Location,
value, StringComparison.Ordinal))
{
return;
}
__backing__Location = value;
OnPropertyChanged();
}
}
public DateTime AppointmentDate
{
get
{
return
__backing__AppointmentDate;
}
set
{
if
(__backing__AppointmentDate.Equals(value))
{
return;
}
__backing__AppointmentDate = value;
OnPropertyChanged();
}
}
public bool IsBooked
{
get
{
return __backing__IsBooked;
}
set
{
if (__backing__IsBooked != value)
{
__backing__IsBooked = value;
OnPropertyChanged();
}
}
}
public ImageSource PersonPhoto
{
get
{
return
__backing__PersonPhoto;
}
set
{
if
(object.Equals(__backing__PersonPhoto, value))
{
return;
}
__backing__PersonPhoto = value;
OnPropertyChanged();
}
}
public bool IsPersonPhotoVisible
{
get
{
return
__backing__IsPersonPhotoVisible;
}
set
{
if
(__backing__IsPersonPhotoVisible != value)
{
__backing__IsPersonPhotoVisible = value;
OnPropertyChanged();
}
}
}
public bool IsMessagingEnabled
{
get
{
return __backing__IsMessagingEnabled;
}
set
{
if (__backing__IsMessagingEnabled != value)
{
__backing__IsMessagingEnabled = value;
OnPropertyChanged();
}
}
}
public bool IsOptionsButtonVisible
{
get
{
return __backing__IsOptionsButtonVisible;
}
set
{
if (__backing__IsOptionsButtonVisible != value)
{
__backing__IsOptionsButtonVisible = value;
OnPropertyChanged();
}
}
}
public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
private bool __backing__IsParentsEveningViewOnly;
public bool IsParentsEveningViewOnly
{
get
{
return
__backing__IsParentsEveningViewOnly;
}
set
{
if
(__backing__IsParentsEveningViewOnly != value)
{
__backing__IsParentsEveningViewOnly = value;
OnPropertyChanged();
}
}
}
protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
{
OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
}
[System.CodeDom.Compiler.GeneratedCode("PropertyChanged.Fody", "4.1.0.0"), global::System.Diagnostics.DebuggerNonUserCode]
protected void
OnPropertyChanged(global::System.ComponentModel.PropertyChangedEventArgs eventArgs)
{
System.ComponentModel.PropertyChangedEventHandler propertyChanged = PropertyChanged;
if (propertyChanged != null)
{
propertyChanged.Invoke(this, eventArgs);
}
}
}
