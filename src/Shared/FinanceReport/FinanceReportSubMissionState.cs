/*
 * Four states valued 0 to 3 in order. Draft is 0 and is therefore the default.
 */
namespace Velranex.Prescription.Shared.FinanceReport;

public enum FinanceReportSubMissionState
{
    Draft,
    Submitted,
    Processed,
    Acknowledged
}
