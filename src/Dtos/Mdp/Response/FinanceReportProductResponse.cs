/*
 * Holds a report product line as returned. The six ids of FinanceReportProductRequest come back
 * here as code-name pairs.
 */
using Velranex.Prescription.Dtos.Mdp.Common;

namespace Velranex.Prescription.Dtos.Mdp.Response;

public class FinanceReportProductResponse
{
    public CodeNamePairDto DispensedTtt { get; set; }
    public CodeNamePairDto PrescribedTtt { get; set; }
    public CodeNamePairDto FinancialCode { get; set; }
    public CodeNamePairDto LegalType { get; set; }
    public CodeNamePairDto MagistralFeeClass { get; set; }
    public CodeNamePairDto SubsidizationCategory { get; set; }
}
