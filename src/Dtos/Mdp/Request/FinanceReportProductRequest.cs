/*
 * Holds one report product line as six nullable ids. FinanceReportProductResponse returns the same
 * six fields as code-name pairs.
 */
namespace Velranex.Prescription.Dtos.Mdp.Request;

public class FinanceReportProductRequest
{
    public int? DispensedTttId { get; set; }
    public int? PrescribedTttId { get; set; }
    public int? FinancialCodeId { get; set; }
    public int? LegalTypeId { get; set; }
    public int? MagistralFeeClassId { get; set; }
    public int? SubsidizationCategoryId { get; set; }
}
