/*
 * Runs financial report operations against backend routes under mdp/finance/report/neak, each as
 * an authenticated JSON POST whose route ends with a report id and an action segment. Submit and
 * validate map the caller's models to request DTOs with AutoMapper. Change, acknowledge, update,
 * update-all and attachment download post only a NEAK login token. Every call passes its result
 * through the error service, so the caller's callbacks run before the method returns. It returns a
 * report, a success flag or, for the attachment, a stream with an extension and a file name, and
 * the default value when the call fails.
 */
using AutoMapper;
using Velranex.Core.Interfaces.Services;
using Velranex.Prescription.Dtos.Mdp.Request;
using Velranex.Prescription.Dtos.Neak;
using Velranex.Prescription.Dtos.Request;
using Velranex.Prescription.Interfaces.Services;
using Velranex.Prescription.Models.MdpFinanceReportNeak;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Velranex.Prescription.Implementations.Services
{
    public class FinanceReportNeakService : IFinanceReportNeakService
    {
        /// <summary>
        /// Route segments: the report id comes before the action, as in mdp, finance, report, neak,
        /// 7, submit.
        /// </summary>
        private const string MDP_PATH = "mdp";
        private const string FINANCE_PATH = "finance";
        private const string REPORT_PATH = "report";
        private const string NEAK_PATH = "neak";
        private const string SUBMIT_PATH = "submit";
        private const string CHANGE_PATH = "change";
        private const string VALIDATE_PATH = "validate";
        private const string ACKNOWLEDGE_PATH = "acknowledge";
        private const string UPDATE_PATH = "update";
        private const string UPDATEALL_PATH = "updateall";
        private const string DOWNLOAD_PATH = "downloadattachment";

        private readonly IAuthenticatedApiClientServiceV2 authenticatedApiClientService;
        private readonly IErrorService errorService;
        private readonly IMapper mapper;

        public FinanceReportNeakService(IAuthenticatedApiClientServiceV2 authenticatedApiClientService, IErrorService errorService, IMapper mapper)
        {
            this.authenticatedApiClientService = authenticatedApiClientService;
            this.errorService = errorService;
            this.mapper = mapper;
        }

        public async Task<SubmittedReport> SubmitReport(int reportId, SubmitReportToNeak submitData, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            // AutoMapper converts the caller's model to the request DTO before anything is sent.
            SubmitReportToNeakRequest dtoToSubmit = mapper.Map<SubmitReportToNeak, SubmitReportToNeakRequest>(submitData);
            Core.Models.General.BackendResult<SubmittedReport> response = await authenticatedApiClientService.SendAuthenticatedJsonRequest<SubmittedReportResponse, SubmittedReport>(
                HttpMethod.Post,
                new List<string> { MDP_PATH, FINANCE_PATH, REPORT_PATH, NEAK_PATH, reportId.ToString(), SUBMIT_PATH }, dtoToSubmit);

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            // A failure or missing data gives the default for SubmittedReport instead of the
            // response data.
            return response.IsSuccessful && response.Data is not null ? response.Data : default;
        }

        /// <summary>
        /// Posts only the login token to the change route and returns the updated report on
        /// success, default otherwise.
        /// </summary>
        public async Task<SubmittedReport> ChangeReport(int reportId, string neakLoginToken, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            NeakLoginTokenRequest loginTokenRequest = new()
            {
                NeakLoginToken = neakLoginToken
            };
            Core.Models.General.BackendResult<SubmittedReport> response = await authenticatedApiClientService.SendAuthenticatedJsonRequest<SubmittedReportResponse, SubmittedReport>(
                HttpMethod.Post,
                new List<string> { MDP_PATH, FINANCE_PATH, REPORT_PATH, NEAK_PATH, reportId.ToString(), CHANGE_PATH }, loginTokenRequest);

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            if (response.IsSuccessful && response.Data is not null)
            {
                return response.Data;
            }
            else
            {
                return default;
            }
        }

        /// <summary>
        /// Uses the send overload without a result type, so only IsSuccessful is returned to the
        /// caller.
        /// </summary>
        public async Task<bool> ValidateReport(int reportId, ValidateSubmittedReport validateData, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            ValidateSubmittedReportRequest dtoToValidate = mapper.Map<ValidateSubmittedReport, ValidateSubmittedReportRequest>(validateData);
            Core.Models.General.BackendResult response = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
                HttpMethod.Post,
                new List<string> { MDP_PATH, FINANCE_PATH, REPORT_PATH, NEAK_PATH, reportId.ToString(), VALIDATE_PATH }, dtoToValidate);

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            return response.IsSuccessful;
        }

        /// <summary>
        /// Acknowledge, update and update-all share one helper that differs only in the action
        /// segment and in whether a report id is present.
        /// </summary>
        public async Task<bool> AknowledgeReport(int reportId, string neakLoginToken, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            return await ReportOperationWithNeakLoginToken(ACKNOWLEDGE_PATH, reportId, neakLoginToken, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
        }

        public async Task<bool> UpdateReport(int reportId, string neakLoginToken, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            return await ReportOperationWithNeakLoginToken(UPDATE_PATH, reportId, neakLoginToken, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
        }

        public async Task<bool> UpdateAllReport(string neakLoginToken, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            return await ReportOperationWithNeakLoginToken(UPDATEALL_PATH, null, neakLoginToken, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
        }

        /// <summary>
        /// Posts the login token to the action route and reports only whether the call succeeded,
        /// after the callbacks have run.
        /// </summary>
        private async Task<bool> ReportOperationWithNeakLoginToken(string pathPart, int? reportId, string neakLoginToken, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            NeakLoginTokenRequest loginTokenRequest = new()
            {
                NeakLoginToken = neakLoginToken
            };
            // A null reportId becomes an empty string segment. Update-all gives mdp, finance,
            // report, neak, empty, updateall, while id 7 with acknowledge gives mdp, finance,
            // report, neak, 7, acknowledge.
            Core.Models.General.BackendResult response = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
                HttpMethod.Post,
                new List<string> { MDP_PATH, FINANCE_PATH, REPORT_PATH, NEAK_PATH, reportId?.ToString() ?? string.Empty, pathPart }, loginTokenRequest);

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            return response.IsSuccessful;
        }

        /// <summary>
        /// Fetches a report attachment with the login token and returns it with an extension
        /// derived from its content type.
        /// </summary>
        public async Task<(Stream stream, string extension, string fileName)> DownloadReportAttachment(int reportId, string neakLoginToken, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            NeakLoginTokenRequest loginTokenRequest = new()
            {
                NeakLoginToken = neakLoginToken
            };
            // Both type arguments are Stream, so Data holds the attachment stream itself.
            Core.Models.General.BackendResult<Stream> response = await authenticatedApiClientService.SendAuthenticatedJsonRequest<Stream, Stream>(
                HttpMethod.Post,
                new List<string> { MDP_PATH, FINANCE_PATH, REPORT_PATH, NEAK_PATH, reportId.ToString(), DOWNLOAD_PATH }, loginTokenRequest);

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            if (response.IsSuccessful && response.Data is not null)
            {
                // The extension is looked up from the response content type through MimeTypeMap,
                // and the file name is taken from the response as is. The stream is not disposed
                // here, so the caller must dispose it.
                return (response.Data,
                    MimeTypes.MimeTypeMap.GetExtension(response.ContentType, true),
                    response.ContentFileName);
            }
            else
            {
                // On failure the default tuple comes back, with stream, extension and file name
                // all null.
                return default;
            }
        }
    }
}
