/*
 * Carries a text tag naming which selection happened, together with the context that holds the
 * chosen student or profile.
 */
using ParentApp.Core.Models.Environment;

namespace ParentApp.Core.Models.Environment;

public class SwitchStudentContextMessage
{
    public SwitchStudentContextMessage(string message, SwitchStudentContext context)
    {
        Message = message;
        Context = context;
    }

    public string Message { get; }
    public SwitchStudentContext Context { get; }
}
