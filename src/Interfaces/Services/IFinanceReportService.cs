/*
 * Finance report operations: generate a prescription identity, list and count report headers,
 * create, edit, validate and delete reports, and download a part or an Excel file. The
 * prescriptions inside a report can also be added, listed, counted, edited and deleted. Listing
 * and counting take the same optional filters, so a page and its total can be requested with
 * identical arguments. The example program creates a report, finds it among the Draft headers, and
 * adds financed product ids with ReportAddPrescription. It then reads the result back with
 * GetReportPrescription.
 */
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.Technical.Query;
using Velranex.Prescription.Models.MdpFinance;
using Velranex.Prescription.Models.MdpFinanceReport;
using Velranex.Prescription.Shared.FinanceReport;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Threading.Tasks;

namespace Velranex.Prescription.Interfaces.Services;

public interface IFinanceReportService
{
    Task<string> GeneratePrescriptionIdentity(BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// reportState and query both default to null; GetReportCount on the next line takes the same
    /// pair.
    /// </summary>
    Task<List<FinanceReportHeader>> GetReport(FinanceReportSubMissionState? reportState = null, QueryObject query = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<int> GetReportCount(FinanceReportSubMissionState? reportState = null, QueryObject query = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// PrescriptionReportPart selects which part to download. The result is a tuple of stream, file
    /// extension and file name, as DownloadReportExcel also returns.
    /// </summary>
    Task<(Stream stream, string fileExtension, string fileName)> DownloadReportPart(int reportId, PrescriptionReportPart part, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<(Stream stream, string fileExtension, string fileName)> DownloadReportExcel(int reportId, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// ValidationResult is the DataAnnotations type, the base class of ValidateReportResponse.
    /// </summary>
    Task<List<ValidationResult>> ValidateReport(int reportId, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// Returns only a bool, not the new report. The example program finds the report afterwards by
    /// listing Draft headers and matching StartDate.
    /// </summary>
    Task<bool> CreateReport(GeneratePrescriptionReport report, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// A single prescriptionType applies to the whole call, and the financed ids are taken as any
    /// IEnumerable sequence.
    /// </summary>
    Task<bool> ReportAddPrescription(int reportId, FinanceReportPrescriptionType prescriptionType, IEnumerable<FinancedProductIds> report, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// The optional legal type and financial code ids come before the query object.
    /// GetReportPrescriptionCount takes the same three filters.
    /// </summary>
    Task<FinanceReport> GetReportPrescription(int reportId, int? neakLegalTypeId = null, int? neakFinancialCodeId = null, QueryObject query = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<int> GetReportPrescriptionCount(int reportId, int? neakLegalTypeId = null, int? neakFinancialCodeId = null, QueryObject query = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> EditReportPrescription(int reportId, int prescriptionId, FinanceReportPrescription prescription, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> DeleteReportPrescription(int reportId, int prescriptionId, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> EditReport(int reportId, FinanceReportHeader report, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> DeleteReport(int reportId, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
}
