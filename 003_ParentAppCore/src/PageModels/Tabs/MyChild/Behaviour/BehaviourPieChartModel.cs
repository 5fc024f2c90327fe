/*
 * Holds behaviour figures for a pie chart: a read-only model of positive, negative and neutral
 * values with school configuration, plus a settable named item.
 */
using ParentApp.Core.Contracts.Environment;

namespace ParentApp.Core.PageModels.Tabs.MyChild.Behaviour;

public class BehaviourPieChartModel(
    ISchoolConfiguration schoolConfiguration,
    double positive,
    double negative,
    double neutral)
{
    public ISchoolConfiguration SchoolConfiguration { get; } = schoolConfiguration;
    
    public double Positive { get; } = positive;
    
    public double Negative { get; } = negative;
    
    public double Neutral { get; } = neutral;
}

public class BehaviourPieChartItem {
    public string Name { get; set; }
    
    /// <summary>
    /// Defaults to zero, while Name has no default and stays null until set.
    /// </summary>
    public double Val { get; set; } = 0;
}
