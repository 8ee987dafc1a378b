/*
 * Doctor data, held as PrescribingDoctor: a category lookup plus three string identifiers.
 */
namespace Velranex.Prescription.Models.Mdp;

public class Doctor
{
    public CodeNamePair PrescriptionCategory { get; set; }
    public string StampNumber { get; set; }
    public string EnkkId { get; set; }
    public string OrganizationUnitNnkId { get; set; }
}
