/*
 * Request body for a prescription: NeakId and EesztId strings, patient and doctor sub-requests,
 * and a countersign object with no members. It also carries nullable prescription type, Bno and
 * product type ids and the product lines; MdpDataResponse returns these coded fields as pairs.
 */
using System.Collections.Generic;
using Velranex.Prescription.Dtos.Mdp.Common;

namespace Velranex.Prescription.Dtos.Mdp.Request;

public class MdpRequest
{
    public string NeakId { get; set; }
    public string EesztId { get; set; }
    public PatientRequest Patient { get; set; }
    public MdpDoctorRequest Doctor { get; set; }
    public CountersignDto Countersign { get; set; }
    public int? PrescriptionTypeId { get; set; }
    public int? BnoId { get; set; }
    public int? ProductTypeId { get; set; }
    public List<MdpProductRequest> Products { get; set; }
}
