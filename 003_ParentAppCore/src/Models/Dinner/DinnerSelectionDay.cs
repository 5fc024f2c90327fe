using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;

namespace ParentApp.Core.Models.Dinner;

public class DinnerSelectionDay
{
    // The date this menu item applies to
    public DateTime SelectionDateTime { get; set; }

    // Whether or not this form can be changed. For example, if the day has already passed we don't allow them to select a menu.
    public bool IsLocked { get; set; }

    // The register the student is currently usually attending on that date.
    public int RegisterId { get; set; }

    // The menus to appear on this day
    public ICollection<DinnerMenu> Menus { get; set; }
    public DinnerMenu SelectedDinnerMenu { get; set; }

    /// <summary>
    /// Locked with no selection reads as unavailable; unlocked with no selection prompts the user.
    /// </summary>
    public string SelectionText
    {
        get
        {
            if (IsLocked && SelectedDinnerMenu == null)
                return "You can not select this menu.";

            if (SelectedDinnerMenu == null)
                return "Please select a meal from menu.";

            var sb = new StringBuilder();

            // Each optional group must have a SelectedDinnerMenuItem here, or this throws on a
            // null item.
            foreach (var optionalMenuGroup in SelectedDinnerMenu.OptionalMenuItemGroups)
                sb.Append(optionalMenuGroup.SelectedDinnerMenuItem.Name + ", ");

            foreach (var setMenuItem in SelectedDinnerMenu.SetMenuItems)
                sb.Append(setMenuItem.Name + ", ");

            // Every name is followed by a comma and space, so the text ends with a trailing ", "
            // when any item exists.
            return sb.ToString();
        }
    }
}

public class OptionalMenuItemGroup
{
    public int SortOrder { get; set; }

    public ICollection<DinnerMenuItem> MenuItems { get; set; }
    public DinnerMenuItem SelectedDinnerMenuItem { get; set; }
    public int SelectedMenuItemId { get; set; }
}
