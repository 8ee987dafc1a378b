/*
 * Holds the finance codes of one product as nullable ids. Only the dispense product entry id is a
 * plain int.
 */
namespace Velranex.Prescription.Dtos.Mdp.Request;

public class FinanceProductRequest
{
    public int? NeakFinancialCodeId { get; set; }
    public int? NeakLegalTypeId { get; set; }
    public int? NeakMagistralFeeClassId { get; set; }
    public int DispenseProductEntryId { get; set; }
}
