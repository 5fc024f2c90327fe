namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// The lists the student's medical details are chosen from.
/// </summary>
public class StudentMedicalLookupDTO
{
    public List<BloodGroupDTO> BloodGroups { get; set; }
    public List<SurgeryDTO> Surgeries { get; set; }
    public List<MedicalConditionDTO> MedicalConditions { get; set; }
    public List<DisabilityDTO> Disabilities { get; set; }
    public List<ParamedicalSupportTypeDTO> ParamedicalSupportTypes { get; set; }
}
