/*
 * Describes one dispensed product as nullable ids, with a nullable link to a prescription product
 * entry id.
 */
namespace Velranex.Prescription.Dtos.Mdp.Request;

public class DispenseProductRequest
{
    public int? DispenseTitleId { get; set; }
    public int? MedicalDeviceId { get; set; }
    public int? SubsidizationCategoryId { get; set; }
    public int? PrescriptionProductEntryId { get; set; }
}
