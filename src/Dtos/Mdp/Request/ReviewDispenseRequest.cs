/*
 * Carries the review description text; DispenseDataResponse returns a field of the same name.
 */
namespace Velranex.Prescription.Dtos.Mdp.Request;

public class ReviewDispenseRequest
{
    public string ReviewDescription { get; set; }
}
