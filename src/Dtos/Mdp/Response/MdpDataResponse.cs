/*
 * Holds a prescription header as returned: NeakId and EesztId strings, patient and prescribing
 * doctor, and a countersign object with no members. Prescription type, Bno and product type come
 * back as pairs where MdpRequest sends ids.
 */
using Velranex.Prescription.Dtos.Mdp.Common;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class MdpDataResponse
{
    public string NeakId { get; set; }
    public string EesztId { get; set; }
    public PatientResponse Patient { get; set; }
    public DoctorResponse PrescribingDoctor { get; set; }
    public CountersignDto CounterSign { get; set; }
    public CodeNamePairDto PrescriptionType { get; set; }
    public CodeNamePairDto Bno { get; set; }
    public CodeNamePairDto ProductType { get; set; }
}
