namespace ParentApp.Tests;

public class BuildTests
{
    [Fact]
    public void CalendarSpecialDayKeepsItsDate()
    {
        var day = new AppFramework.Core.Models.Controls.CalendarSpecialDay(new DateTime(2026, 1, 2), null, null, null);
        Assert.Equal(2, day.EventDate.Day);
    }
}
