/*
 * Holds a doctor as returned: the category as a code-name pair, plus the stamp number and two
 * string ids, as in MdpDoctorRequest.
 */
using Velranex.Prescription.Dtos.Mdp.Common;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class DoctorResponse
{
    public CodeNamePairDto PrescriptionCategory { get; set; }
    public string StampNumber { get; set; }
    public string EnkkId { get; set; }
    public string OrganizationUnitNnkId { get; set; }
}
