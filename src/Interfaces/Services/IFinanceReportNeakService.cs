/*
 * Report actions that involve a Neak login token: submit, change, validate, acknowledge and update
 * a report, update all reports, and download an attachment. SubmitReport and ValidateReport take
 * model objects, while the other five take the token as a plain string. Every method ends with the
 * same four optional result callbacks.
 */
using Velranex.Core.Interfaces.Services;
using Velranex.Prescription.Models.MdpFinanceReportNeak;
using System.IO;
using System.Threading.Tasks;

namespace Velranex.Prescription.Interfaces.Services;

public interface IFinanceReportNeakService
{
    Task<SubmittedReport> SubmitReport(int reportId, SubmitReportToNeak submitData, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<SubmittedReport> ChangeReport(int reportId, string neakLoginToken, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> ValidateReport(int reportId, ValidateSubmittedReport validateData, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> AknowledgeReport(int reportId, string neakLoginToken, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> UpdateReport(int reportId, string neakLoginToken, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// The only member without a report id; it takes just the token.
    /// </summary>
    Task<bool> UpdateAllReport(string neakLoginToken, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// Returns the stream together with its extension and file name as one tuple.
    /// </summary>
    Task<(Stream stream, string extension, string fileName)> DownloadReportAttachment(int reportId, string neakLoginToken, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
}
