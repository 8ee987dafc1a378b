/*
 * Describes one prescribed product as three nullable ids, for title, Iso and medical device.
 */
namespace Velranex.Prescription.Dtos.Mdp.Request;

public class MdpProductRequest
{
    public int? PrescriptionTitleId { get; set; }
    public int? IsoId { get; set; }
    public int? MedicalDeviceId { get; set; }
}
