/*
 * One label-and-value row shown in the behaviour event detail list.
 */
namespace ParentApp.Core.PageModels.Tabs.MyChild.Behaviour;
using Serilog;

public class BehaviourDetail
{
    public string Title { get; set; }
    public string Description { get; set; }
    
}
