/*
 * Holds just the patient data sent with dispense details.
 */
namespace Velranex.Prescription.Dtos.Mdp.Request;

public class DispenseDetailsRequest
{
    public PatientRequest Patient { get; set; }
}
