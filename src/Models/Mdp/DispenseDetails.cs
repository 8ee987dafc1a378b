/*
 * Carries only a Patient, the same type DispenseData holds.
 */
namespace Velranex.Prescription.Models.Mdp;

public class DispenseDetails
{
    public Patient Patient { get; set; }
}
