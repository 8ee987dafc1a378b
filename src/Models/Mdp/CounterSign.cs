/*
 * An empty type that PrescriptionData refers to through its CounterSign property.
 */
namespace Velranex.Prescription.Models.Mdp;

public class CounterSign
{
}
