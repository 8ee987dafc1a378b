/*
 * Prescription fields under an EesztId string. It reuses the Patient, Doctor and CodeNamePair
 * types of PrescriptionData but has no NeakId or CounterSign.
 */
namespace Velranex.Prescription.Models.Mdp.Eeszt;

public class EesztPrescription
{
    public string EesztId { get; set; }
    public Patient Patient { get; set; }
    public Doctor PrescribingDoctor { get; set; }
    public CodeNamePair PrescriptionType { get; set; }
    public CodeNamePair ProductType { get; set; }
    public CodeNamePair Bno { get; set; }
}
