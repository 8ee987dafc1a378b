/*
 * Acts as a client-side gateway to a backend REST API for finance reports, their prescriptions and
 * exports. Each method follows the same path: build a list of path segments under mdp, finance,
 * report; optionally add filters to a QueryObject; send an authenticated request; and await the
 * error service so the caller's callbacks run. Only then does it turn the response into a plain
 * return value, with a fallback value when the call fails. Domain models are converted to request
 * DTOs with AutoMapper before sending. Fetching calls pass both a response DTO type and a model
 * type, and get back a result typed with the model. Apart from the three injected dependencies, no
 * state is kept between calls.
 */
using AutoMapper;
using Velranex.Core.Dtos.General;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General;
using Velranex.Core.Models.Technical.Query;
using Velranex.Prescription.Dtos.Mdp.Request;
using Velranex.Prescription.Dtos.Mdp.Response;
using Velranex.Prescription.Interfaces.Services;
using Velranex.Prescription.Models.MdpFinance;
using Velranex.Prescription.Models.MdpFinanceReport;
using Velranex.Prescription.Shared.Common;
using Velranex.Prescription.Shared.FinanceReport;
using MimeTypes;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Velranex.Prescription.Implementations.Services
{
    /// <summary>
    /// Every public method ends by awaiting ProcessCallbacks before it decides on its return value,
    /// so callbacks have run by the time the caller sees the result.
    /// </summary>
    public class FinanceReportService : IFinanceReportService
    {
        /// <summary>
        /// URL path segments, listed in order per request; for example, ValidateReport(42) sends
        /// mdp, finance, report, 42, validate.
        /// </summary>
        private const string MDP_PATH = "mdp";
        private const string FINANCE_PATH = "finance";
        private const string REPORT_PATH = "report";
        private const string PRES_ID_PATH = "generateprescriptionidentity";
        private const string PRESCRIPTION_PATH = "prescription";
        private const string COUNT_PATH = "count";
        private const string VALIDATE_PATH = "validate";
        private const string EXCEL_PATH = "excel";

        /// <summary>
        /// Filter keys added to a QueryObject; they become query parameters through GetQueryParams.
        /// </summary>
        private const string QUERY_STATE = "reportState";
        private const string QUERY_PRES_TYPE = "prescriptionType";
        private const string QUERY_NEAK_LEGAL = "neakLegalTypeId";
        private const string QUERY_FINANCIAL = "neakFinancialCodeId";

        /// <summary>
        /// Sends every request; it takes an HTTP method, the segment list and, optionally, a JSON
        /// body and query parameters.
        /// </summary>
        private readonly IAuthenticatedApiClientServiceV2 authenticatedApiClientService;
        /// <summary>
        /// Fires the success, logic, syntax or unspecified error callback that fits a response.
        /// </summary>
        private readonly IErrorService errorService;
        private readonly IMapper mapper;

        /// <summary>
        /// The three dependencies are stored as given, with no null checks.
        /// </summary>
        public FinanceReportService(IAuthenticatedApiClientServiceV2 authenticatedApiClientService, IErrorService errorService, IMapper mapper)
        {
            this.authenticatedApiClientService = authenticatedApiClientService;
            this.errorService = errorService;
            this.mapper = mapper;
        }

        /// <summary>
        /// Sends a GET to mdp, finance, report, generateprescriptionidentity and returns the
        /// identity string from the response.
        /// </summary>
        public async Task<string> GeneratePrescriptionIdentity(BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null,
            BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            BackendResult<string> response = await this.authenticatedApiClientService.SendAuthenticatedRequest<string, string>(HttpMethod.Get,
                new List<string>() { MDP_PATH, FINANCE_PATH, REPORT_PATH, PRES_ID_PATH });

            // The callbacks are the only way a caller can tell failure apart from a real result,
            // because failures fall back to plain values below.
            await this.errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            // Both failure and a successful response with null data give an empty string, so an
            // empty return alone does not mean the call failed.
            if (response.IsSuccessful && response.Data != null)
            {
                return response.Data;
            }

            return string.Empty;
        }

        /// <summary>
        /// Lists report headers, optionally narrowed to one submission state on top of any filters
        /// already in the query.
        /// </summary>
        public async Task<List<FinanceReportHeader>> GetReport(FinanceReportSubMissionState? reportState = null, QueryObject query = null,
            BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null,
            BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            // Query parameters
            query ??= new QueryObject();

            // The state filter is added only when a value is given; it goes into the QueryObject
            // the caller passed in, not into a copy.
            if (reportState != null)
            {
                query.AddFilter(QUERY_STATE, reportState);
            }

            // Rest request
            BackendResult<List<FinanceReportHeader>> response = await this.authenticatedApiClientService
                .SendAuthenticatedRequest<List<FinanceReportHeaderResponse>, List<FinanceReportHeader>>(HttpMethod.Get,
                new List<string>() { MDP_PATH, FINANCE_PATH, REPORT_PATH }, queryParams: query?.GetQueryParams());

            await this.errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            // On failure, or when the success data is null, an empty list is returned rather than
            // null, so callers can iterate without a null check.
            if (response.IsSuccessful && response.Data != null)
            {
                return response.Data;
            }

            return new List<FinanceReportHeader>();
        }

        /// <summary>
        /// Uses the same filters as GetReport with a trailing count segment, so a paging view can
        /// pass the same state and query to both calls.
        /// </summary>
        public async Task<int> GetReportCount(FinanceReportSubMissionState? reportState = null, QueryObject query = null,
            BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null,
            BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            // Query parameters
            query ??= new QueryObject();

            if (reportState != null)
            {
                // As in GetReport, the filter is written into the caller's own QueryObject when
                // one is passed.
                query.AddFilter(QUERY_STATE, reportState);
            }

            // Rest request
            BackendResult<int> response = await this.authenticatedApiClientService.SendAuthenticatedRequest<int, int>(HttpMethod.Get,
                new List<string>() { MDP_PATH, FINANCE_PATH, REPORT_PATH, COUNT_PATH }, queryParams: query?.GetQueryParams());

            await this.errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            // Data is an int and cannot be null, so only success is checked.
            if (response.IsSuccessful)
            {
                return response.Data;
            }

            // Failure returns 0, the same value as a real empty count.
            return 0;
        }

        /// <summary>
        /// Downloads one part of a report. The segments are report id and then part.ToString(), so
        /// report 5 with a part named X requests mdp, finance, report, 5, X.
        /// </summary>
        public async Task<(Stream stream, string fileExtension, string fileName)> DownloadReportPart(int reportId, PrescriptionReportPart part,
            BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null,
            BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            // Rest request
            BackendResult<Stream> response = await this.authenticatedApiClientService.SendAuthenticatedRequest<Stream, Stream>(HttpMethod.Get,
                new List<string>() { MDP_PATH, FINANCE_PATH, REPORT_PATH, reportId.ToString(), part.ToString() });

            await this.errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            if (response.IsSuccessful && response.Data != null)
            {
                // The file extension comes from the response content type through MimeTypeMap. The
                // file name is the one the response carries.
                return (response.Data, MimeTypeMap.GetExtension(response.ContentType), response.ContentFileName);
            }

            // The default tuple has a null stream, extension and name, so callers should check the
            // stream before reading it.
            return default;
        }

        /// <summary>
        /// Works like DownloadReportPart, but the last segment is fixed to excel instead of a part
        /// name.
        /// </summary>
        public async Task<(Stream stream, string fileExtension, string fileName)> DownloadReportExcel(int reportId,
            BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null,
            BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            // Rest request
            BackendResult<Stream> response = await this.authenticatedApiClientService.SendAuthenticatedRequest<Stream, Stream>(HttpMethod.Get,
                new List<string>() { MDP_PATH, FINANCE_PATH, REPORT_PATH, reportId.ToString(), EXCEL_PATH });

            await this.errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            if (response.IsSuccessful && response.Data != null)
            {
                return (response.Data, MimeTypeMap.GetExtension(response.ContentType), response.ContentFileName);
            }

            return default;
        }

        /// <summary>
        /// Asks the backend to validate one report and returns the validation results it sends
        /// back.
        /// </summary>
        public async Task<List<ValidationResult>> ValidateReport(int reportId,
            BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null,
            BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            // Rest request
            BackendResult<List<ValidationResult>> response = await this.authenticatedApiClientService
                .SendAuthenticatedRequest<List<ValidateReportResponse>, List<ValidationResult>>(HttpMethod.Get,
                new List<string>() { MDP_PATH, FINANCE_PATH, REPORT_PATH, reportId.ToString(), VALIDATE_PATH });

            await this.errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            // There are three outcomes: the returned list, an empty list when the call succeeded
            // but sent no data, and null only when the request failed.
            if (response.IsSuccessful && response.Data != null)
            {
                return response.Data;
            }
            else if (response.IsSuccessful && response.Data == null)
            {
                return new List<ValidationResult>();
            }

            // Callers can use null to tell a failed validation call apart from a report with no
            // validation results.
            return null;
        }

        /// <summary>
        /// Creates a report from the given model with a JSON POST to the report collection.
        /// </summary>
        public async Task<bool> CreateReport(GeneratePrescriptionReport report, BackendResultDelegate onSuccess = null,
            BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            // Conversion to the request DTO runs before any request is sent, so a mapping error
            // surfaces here and no callbacks fire.
            GeneratePrescriptionReportRequest request = this.mapper.Map<GeneratePrescriptionReportRequest>(report);

            // Rest request
            BackendResult response = await this.authenticatedApiClientService.SendAuthenticatedJsonRequest(HttpMethod.Post,
                new List<string>() { MDP_PATH, FINANCE_PATH, REPORT_PATH }, request);

            await this.errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            // Only a success flag is returned; no id or body of the new report is passed back.
            return response.IsSuccessful;
        }

        /// <summary>
        /// Adds prescriptions for a set of financed products to an existing report. The
        /// prescription type goes in the query string and the product ids go in the JSON body.
        /// </summary>
        public async Task<bool> ReportAddPrescription(int reportId, FinanceReportPrescriptionType prescriptionType,
            IEnumerable<FinancedProductIds> report, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null,
            BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            // Query parameters
            QueryObject query = new();
            // The type filter is always added, because this query object is created here and not
            // supplied by the caller.
            query.AddFilter(QUERY_PRES_TYPE, prescriptionType);

            // Request body
            IEnumerable<MdpReportProductRequest> request = this.mapper.Map<IEnumerable<MdpReportProductRequest>>(report);

            // Rest request
            BackendResult response = await this.authenticatedApiClientService.SendAuthenticatedJsonRequest(HttpMethod.Post,
               new List<string>() { MDP_PATH, FINANCE_PATH, REPORT_PATH, reportId.ToString(), PRESCRIPTION_PATH }, request, queryParams: query?.GetQueryParams());

            await this.errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            return response.IsSuccessful;
        }

        /// <summary>
        /// Fetches a report's prescriptions with optional legal type and financial code filters,
        /// each added only when it has a value.
        /// </summary>
        public async Task<FinanceReport> GetReportPrescription(int reportId, int? neakLegalTypeId = null,
            int? neakFinancialCodeId = null, QueryObject query = null, BackendResultDelegate onSuccess = null,
            BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null,
            BackendResultDelegate onUnspecifiedError = null)
        {
            // Query parameters
            query ??= new QueryObject();

            // For example, with reportId 7 and neakLegalTypeId 3, the segments are mdp, finance,
            // report, 7, prescription, and the query carries neakLegalTypeId=3.
            if (neakLegalTypeId != null)
            {
                query.AddFilter(QUERY_NEAK_LEGAL, neakLegalTypeId);
            }

            if (neakFinancialCodeId != null)
            {
                query.AddFilter(QUERY_FINANCIAL, neakFinancialCodeId);
            }

            // Rest request
            BackendResult<FinanceReport> response = await this.authenticatedApiClientService.SendAuthenticatedRequest<FinanceReportResponse, FinanceReport>(HttpMethod.Get,
                new List<string>() { MDP_PATH, FINANCE_PATH, REPORT_PATH, reportId.ToString(), PRESCRIPTION_PATH }, queryParams: query?.GetQueryParams());

            await this.errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            // Unlike the list methods, failure or missing data returns null here, so callers must
            // null-check the report.
            if (response.IsSuccessful && response.Data != null)
            {
                return response.Data;
            }

            return null;
        }

        /// <summary>
        /// Uses the same path and filters as GetReportPrescription plus a count segment, so paged
        /// results and their total can use the same arguments.
        /// </summary>
        public async Task<int> GetReportPrescriptionCount(int reportId, int? neakLegalTypeId = null,
            int? neakFinancialCodeId = null, QueryObject query = null, BackendResultDelegate onSuccess = null,
            BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null,
           BackendResultDelegate onUnspecifiedError = null)
        {
            // Query parameters
            query ??= new QueryObject();

            if (neakLegalTypeId != null)
            {
                query.AddFilter(QUERY_NEAK_LEGAL, neakLegalTypeId);
            }

            if (neakFinancialCodeId != null)
            {
                query.AddFilter(QUERY_FINANCIAL, neakFinancialCodeId);
            }

            // Rest request
            BackendResult<int> response = await this.authenticatedApiClientService.SendAuthenticatedRequest<int, int>(HttpMethod.Get,
                new List<string>() { MDP_PATH, FINANCE_PATH, REPORT_PATH, reportId.ToString(), PRESCRIPTION_PATH, COUNT_PATH }, queryParams: query?.GetQueryParams());

            await this.errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            // Only success is checked, because an int result cannot be null.
            if (response.IsSuccessful)
            {
                return response.Data;
            }

            // Failure returns 0, the same value as a report with no matching prescriptions.
            return 0;
        }

        /// <summary>
        /// Updates one prescription in a report. The prescription model is mapped to a request DTO
        /// and sent as a JSON PUT to report, id, prescription, prescriptionId.
        /// </summary>
        public async Task<bool> EditReportPrescription(int reportId, int prescriptionId, FinanceReportPrescription prescription,
            BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null,
            BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            FinanceReportPrescriptionRequest request = this.mapper.Map<FinanceReportPrescriptionRequest>(prescription);

            // Rest request
            BackendResult response = await this.authenticatedApiClientService.SendAuthenticatedJsonRequest(HttpMethod.Put,
               new List<string>() { MDP_PATH, FINANCE_PATH, REPORT_PATH, reportId.ToString(), PRESCRIPTION_PATH, prescriptionId.ToString() }, request);

            await this.errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            return response.IsSuccessful;
        }

        /// <summary>
        /// Deletes one prescription from a report with a DELETE that has no body, on the same path
        /// EditReportPrescription uses.
        /// </summary>
        public async Task<bool> DeleteReportPrescription(int reportId, int prescriptionId,
            BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null,
            BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            // Rest request
            BackendResult response = await this.authenticatedApiClientService.SendAuthenticatedRequest(HttpMethod.Delete,
               new List<string>() { MDP_PATH, FINANCE_PATH, REPORT_PATH, reportId.ToString(), PRESCRIPTION_PATH, prescriptionId.ToString() });

            await this.errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            return response.IsSuccessful;
        }

        /// <summary>
        /// Replaces the header data of a report with a JSON PUT to the report's own path; the id
        /// comes from the reportId argument, not from the model.
        /// </summary>
        public async Task<bool> EditReport(int reportId, FinanceReportHeader report, BackendResultDelegate onSuccess = null,
            BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            FinanceReportHeaderRequest request = this.mapper.Map<FinanceReportHeaderRequest>(report);

            // Rest request
            BackendResult response = await this.authenticatedApiClientService.SendAuthenticatedJsonRequest(HttpMethod.Put,
               new List<string>() { MDP_PATH, FINANCE_PATH, REPORT_PATH, reportId.ToString() }, request);

            await this.errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            return response.IsSuccessful;
        }

        /// <summary>
        /// Deletes a whole report with a bodyless DELETE to its path and returns whether the
        /// backend reported success.
        /// </summary>
        public async Task<bool> DeleteReport(int reportId, BackendResultDelegate onSuccess = null,
            BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            // Rest request
            BackendResult response = await this.authenticatedApiClientService.SendAuthenticatedRequest(HttpMethod.Delete,
               new List<string>() { MDP_PATH, FINANCE_PATH, REPORT_PATH, reportId.ToString() });

            await this.errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            return response.IsSuccessful;
        }
    }
}
