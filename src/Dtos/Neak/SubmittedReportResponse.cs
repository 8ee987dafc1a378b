/*
 * Carries only the report's submission state enum.
 */
using Velranex.Prescription.Shared.FinanceReport;

namespace Velranex.Prescription.Dtos.Neak;

public class SubmittedReportResponse
{
    public FinanceReportSubMissionState State { get; set; }
}
