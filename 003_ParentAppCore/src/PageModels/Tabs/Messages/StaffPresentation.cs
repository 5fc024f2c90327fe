/*
 * Bindable wrapper for one staff member in the messages tab. It holds a TeacherDTO, a photo, a
 * photo-visibility flag and a selection flag, and raises PropertyChanged so MAUI bindings refresh.
 * Each setter skips the event when the value is unchanged. The border colour has no setter: it is
 * derived from IsSelected and announced from that setter.
 */
using System;
using ParentApp.Core.PageModels;
using System.ComponentModel;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Core.PageModels.Tabs.Messages;

public class StaffPresentation : INotifyPropertyChanged
{

    #region INotifyPropertyChanged Implementation
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
        // Null-conditional, so raising the event with no subscribers does nothing.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion

    #region Properties

    private TeacherDTO teacherDTO;

    public TeacherDTO TeacherDTO
    {
        get {
            return teacherDTO; 
        }
        set {
            // object.Equals treats two nulls as equal, so assigning null over null raises no
            // event.
            if (object.Equals(teacherDTO, value))
                return;
            teacherDTO = value;
            OnPropertyChanged(nameof(TeacherDTO));
        }
    }

    private ImageSource personPhoto;
    public ImageSource PersonPhoto
    {
        get { return personPhoto; }
        set
        {
            if (object.Equals(personPhoto, value))
                return;
            personPhoto = value;
            OnPropertyChanged(nameof(PersonPhoto));
        }
    }

    private bool isStaffPhotoVisible = false;
    public bool IsStaffPhotoVisible
    {
        get { return isStaffPhotoVisible; }
        set
        {
            if (isStaffPhotoVisible == value)
                return;
            isStaffPhotoVisible = value;
            OnPropertyChanged(nameof(IsStaffPhotoVisible));
        }
    }

    private bool isSelected = false;
    public bool IsSelected
    {
        get { return isSelected; }
        set
        {
            if (isSelected == value)
                return;

            isSelected = value;
            // BorderBackgroudColor has no backing field, so this is the only place its binding
            // learns that it has changed.
            OnPropertyChanged(nameof(BorderBackgroudColor));
            OnPropertyChanged(nameof(IsSelected));
        }
    }

    public Microsoft.Maui.Graphics.Color BorderBackgroudColor
    {
        get
        {
            // Selected items get the fixed hex fill. All other items are transparent.
            if (IsSelected)
                return Microsoft.Maui.Graphics.Color.FromHex("#EFF6FF");
            else
                return Microsoft.Maui.Graphics.Colors.Transparent;
        }
    }
    #endregion
}
