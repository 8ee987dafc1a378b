/*
 * The prescription header: NeakId and EesztId strings, patient, prescribing doctor, countersign,
 * and type, Bno and product-type lookups. Both MdPrescription and MdpBarcode hold it.
 */
namespace Velranex.Prescription.Models.Mdp;

public class PrescriptionData
{
    public string NeakId { get; set; }
    public string EesztId { get; set; }
    public Patient Patient { get; set; }
    public Doctor PrescribingDoctor { get; set; }
    public CounterSign CounterSign { get; set; }
    public CodeNamePair PrescriptionType { get; set; }
    public CodeNamePair Bno { get; set; }
    public CodeNamePair ProductType { get; set; }
}
