/*
 * Wraps only prescription data, with no products, dispense or finance parts.
 */
namespace Velranex.Prescription.Dtos.Mdp.Response;

public class MdpBarcodeResponse
{
    public MdpDataResponse PrescriptionData { get; set; }
}
