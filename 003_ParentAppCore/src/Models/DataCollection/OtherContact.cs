using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;

namespace ParentApp.Core.Models.DataCollection;

/// <summary>
/// Another contact of the student. IsNewContact marks one added on this form, whose Person is
/// created when the form is sent.
/// </summary>
public class OtherContact
{
    public OtherContactDTO OtherContactDTO { get; set; }
    public QUALEDORPersonDetails Person { get; set; }
    public bool IsNewContact { get; set; }
}
