/*
 * Holds the doctor data for MdpRequest: a nullable category id plus the stamp number and two
 * string ids.
 */
namespace Velranex.Prescription.Dtos.Mdp.Request;

public class MdpDoctorRequest
{
    public int? PrescriptionCategoryId { get; set; }
    public string StampNumber { get; set; }
    public string EnkkId { get; set; }
    public string OrganizationUnitNnkId { get; set; }
}
