/*
 * One report line with the dispensed and prescribed Ttt lookups side by side. It also holds the
 * financial code, legal type, magistral fee class and subsidization category, all as CodeNamePair
 * values.
 */
using Velranex.Prescription.Models.Mdp;

namespace Velranex.Prescription.Models.MdpFinanceReport;

public class FinanceReportProduct
{
    public CodeNamePair DispensedTtt { get; set; }
    public CodeNamePair PrescribedTtt { get; set; }
    public CodeNamePair FinancialCode { get; set; }
    public CodeNamePair LegalType { get; set; }
    public CodeNamePair MagistralFeeClass { get; set; }
    public CodeNamePair SubsidizationCategory { get; set; }
}
