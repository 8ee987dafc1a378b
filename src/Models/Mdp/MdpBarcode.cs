/*
 * Wraps the PrescriptionData that GetPrescriptionDataByBarcode returns.
 */
namespace Velranex.Prescription.Models.Mdp;

public class MdpBarcode
{
    public PrescriptionData PrescriptionData { get; set; }
}
