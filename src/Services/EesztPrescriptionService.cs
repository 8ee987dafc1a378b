/*
 * Calls backend routes under mdp/eeszt to validate a prescription, to list, fetch, import and
 * dispense-import EESZT prescriptions, and to add or delete them, each as one authenticated JSON
 * POST. Each method builds a route from fixed segments plus an id and posts the organization
 * nickname, with the operation or a delete reason where needed. It then hands the result to the
 * error service, so the caller's success or error callbacks run before anything is returned. The
 * list, get, import, import-dispense, add and delete calls remove the stored EESZT token from
 * session storage when the backend reports it invalid. EeesztTokenIsValid reads the token under
 * that same key.
 */
using AutoMapper;
using Velranex.Core.Dtos.Eeszt;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.Technical.Query;
using Velranex.Prescription.Dtos.Mdp.Response;
using Velranex.Prescription.Interfaces.Services;
using Velranex.Prescription.Models.Mdp;
using Velranex.Prescription.Models.Mdp.Eeszt;
using FluentValidation.Results;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using ValidatePrescriptionRequest = Velranex.Prescription.Dtos.Mdp.Request.ValidatePrescriptionRequest;
using Operation = Velranex.Prescription.Shared.Common.Operation;
using MdpDeleteRequest = Velranex.Prescription.Dtos.Mdp.Request.MdpDeleteRequest;
using Velranex.Core.Shared.General;
using Velranex.Core.Models.Eeszt;
using Velranex.Core.Models.General;

namespace Velranex.Prescription.Implementations.Services
{
    public class EesztPrescriptionService : IEesztPrescriptionService
    {
        /// <summary>
        /// Route segments that each method joins in a fixed order, usually ending with a
        /// prescription id or an EESZT id.
        /// </summary>
        private const string MDP_PATH = "mdp";
        private const string EESZT_PATH = "eeszt";
        private const string VALIDATE_PATH = "validate";
        private const string PRESCRIPTION_PATH = "prescription";
        private const string LIST_PATH = "list";
        private const string GET_PATH = "get";
        private const string IMPORT_PATH = "import";
        private const string IMPORT_DISPENSE_PATH = "import_dispense";
        private const string ADD_PATH = "add";
        private const string DELETE_PATH = "delete";
        /// <summary>
        /// Query parameter names used only by EesztPrescriptionList.
        /// </summary>
        private const string QUERY_START_DATE = "startDate";
        private const string QUERY_END_DATE = "endDate";
        private const string QUERY_PAGE_NUMBER = "pageNumber";
        private const string QUERY_ONLY_OPEN = "onlyOpen";

        private readonly IAuthenticatedApiClientServiceV2 authenticatedApiClientService;
        /// <summary>
        /// Session storage taken from the factory in the constructor; this service only reads and
        /// removes the eeszt_token key in it.
        /// </summary>
        private readonly IStorageService storageService;
        private readonly IErrorService errorService;

        private readonly IMapper mapper;

        public EesztPrescriptionService(
            IAuthenticatedApiClientServiceV2 authenticatedApiClientService,
            IErrorService errorService, IMapper mapper,
            IStorageServiceFactory storageFactory)
        {
            this.authenticatedApiClientService = authenticatedApiClientService;
            // Session storage is chosen here, so every token read and removal in this class goes
            // to that storage kind.
            storageService = storageFactory.GetStorageService(StorageType.SessionStorage);
            this.errorService = errorService;
            this.mapper = mapper;
        }

        /// <summary>
        /// Posts the nickname and operation to the validate route for the given prescription id. It
        /// returns the backend's ValidationResult only when the call succeeds with data and null
        /// otherwise, so callers must handle null. Unlike the other calls, it does not clear the
        /// stored token on a rejected token.
        /// </summary>
        public async Task<ValidationResult> EesztValidate(int prescriptionId, string organizationNickname, Operation operation, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            ValidatePrescriptionRequest request = new()
            {
                OrganizationNickname = organizationNickname,
                Operation = operation
            };

            BackendResult<ValidationResult> response = await authenticatedApiClientService.SendAuthenticatedJsonRequest<ValidationResult, ValidationResult>(
            HttpMethod.Post,
            new List<string> { MDP_PATH, EESZT_PATH, VALIDATE_PATH, prescriptionId.ToString() }, request);

            // Callbacks are awaited first, so they fire even when the method then returns null.
            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            if (response.IsSuccessful && response.Data is not null)
            {
                return response.Data;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Start and end dates always go into the query string; the nickname goes in the POST body
        /// and the patient id in the route.
        /// </summary>
        public async Task<List<EesztPrescriptionHeader>> EesztPrescriptionList(int patientId, DateTime startDate, DateTime endDate, string organizationNickname, int? pageNumber = null, bool? onlyOpen = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            QueryObject queryObject = new();
            queryObject.AddFilter(QUERY_START_DATE, startDate);
            queryObject.AddFilter(QUERY_END_DATE, endDate);

            // Page number and open-only flag are left out of the query entirely when null, rather
            // than sent with an empty value.
            if (pageNumber is not null)
            {
                queryObject.AddFilter(QUERY_PAGE_NUMBER, pageNumber);
            }
            if (onlyOpen is not null)
            {
                queryObject.AddFilter(QUERY_ONLY_OPEN, onlyOpen);
            }

            OrganizationNicknameDto organizationNicknameDto = new()
            {
                OrganizationNickname = organizationNickname
            };

            // With patientId 42 the route segments are mdp, eeszt, prescription, list, 42, and the
            // query carries startDate, endDate and any optional filters set above.
            BackendResult<List<EesztPrescriptionHeader>> response = await authenticatedApiClientService.SendAuthenticatedJsonRequest<List<EesztPrescriptionHeaderResponse>, List<EesztPrescriptionHeader>>(
                HttpMethod.Post,
                new List<string> { MDP_PATH, EESZT_PATH, PRESCRIPTION_PATH, LIST_PATH, patientId.ToString() }, organizationNicknameDto, null, queryObject.GetQueryParams());

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            // Only a failure typed InvalidEesztToken clears the stored token; other failures leave
            // it in place.
            if (!response.IsSuccessful && response.Type == ApiResultType.InvalidEesztToken)
            {
                await storageService.RemoveItem("eeszt_token");
            }

            // A failure or missing data yields a new empty list, never null, so callers can
            // enumerate the result directly.
            return response.IsSuccessful && response.Data is not null ? response.Data : new List<EesztPrescriptionHeader>();
        }
        /// <summary>
        /// The EESZT id is used as a path segment as given, unlike the int ids the other methods
        /// convert with ToString.
        /// </summary>
        public async Task<EesztPrescription> EesztGetPrescription(string eesztId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            OrganizationNicknameDto organizationNicknameDto = new()
            {
                OrganizationNickname = organizationNickname
            };
            BackendResult<EesztPrescription> response = await authenticatedApiClientService.SendAuthenticatedJsonRequest<EesztPrescriptionResponse, EesztPrescription>(
                HttpMethod.Post,
                new List<string> { MDP_PATH, EESZT_PATH, PRESCRIPTION_PATH, GET_PATH, eesztId }, organizationNicknameDto);

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            if (!response.IsSuccessful && response.Type == ApiResultType.InvalidEesztToken)
            {
                await storageService.RemoveItem("eeszt_token");
            }
            // Returns Data as the client produced it without checking IsSuccessful, unlike the
            // validate and list methods.
            return response.Data;
        }

        public async Task<MdPrescription> EesztPrescriptionImport(string eesztId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            OrganizationNicknameDto organizationNicknameDto = new()
            {
                OrganizationNickname = organizationNickname
            };
            BackendResult<MdPrescription> response = await authenticatedApiClientService.SendAuthenticatedJsonRequest<MdpResponse, MdPrescription>(
                HttpMethod.Post,
                new List<string> { MDP_PATH, EESZT_PATH, PRESCRIPTION_PATH, IMPORT_PATH, eesztId }, organizationNicknameDto);

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            if (!response.IsSuccessful && response.Type == ApiResultType.InvalidEesztToken)
            {
                await storageService.RemoveItem("eeszt_token");
            }

            return response.Data;
        }

        /// <summary>
        /// Same flow as the import call, but it posts to import_dispense and yields a
        /// GetEesztStatus instead of a prescription.
        /// </summary>
        public async Task<GetEesztStatus> EesztPrescriptionImportDispense(string eesztId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            OrganizationNicknameDto organizationNicknameDto = new()
            {
                OrganizationNickname = organizationNickname
            };
            BackendResult<GetEesztStatus> response = await authenticatedApiClientService.SendAuthenticatedJsonRequest<GetEesztStatusDto, GetEesztStatus>(
                HttpMethod.Post,
                new List<string> { MDP_PATH, EESZT_PATH, PRESCRIPTION_PATH, IMPORT_DISPENSE_PATH, eesztId }, organizationNicknameDto);

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            if (!response.IsSuccessful && response.Type == ApiResultType.InvalidEesztToken)
            {
                await storageService.RemoveItem("eeszt_token");
            }

            return response.Data;
        }

        /// <summary>
        /// Posts the nickname to the add route keyed by the int prescription id and returns the
        /// status data without checking success.
        /// </summary>
        public async Task<GetEesztStatus> EesztPrescriptionAdd(int prescriptionId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            OrganizationNicknameDto organizationNicknameDto = new()
            {
                OrganizationNickname = organizationNickname
            };

            BackendResult<GetEesztStatus> response = await authenticatedApiClientService.SendAuthenticatedJsonRequest<GetEesztStatusDto, GetEesztStatus>(
                HttpMethod.Post,
                new List<string> { MDP_PATH, EESZT_PATH, PRESCRIPTION_PATH, ADD_PATH, prescriptionId.ToString() }, organizationNicknameDto);

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            if (!response.IsSuccessful && response.Type == ApiResultType.InvalidEesztToken)
            {
                await storageService.RemoveItem("eeszt_token");
            }
            return response.Data;
        }

        /// <summary>
        /// Sends MdpDeleteRequest instead of the bare nickname DTO, so the delete reason travels in
        /// the body together with the nickname.
        /// </summary>
        public async Task<GetEesztStatus> EesztPrescriptionDelete(int prescriptionId, string organizationNickname, string deleteDescription, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            MdpDeleteRequest deleteRequest = new()
            {
                OrganizationNickname = organizationNickname,
                DeleteDescription = deleteDescription
            };

            BackendResult<GetEesztStatus> response = await authenticatedApiClientService.SendAuthenticatedJsonRequest<GetEesztStatusDto, GetEesztStatus>(
                HttpMethod.Post,
                new List<string> { MDP_PATH, EESZT_PATH, PRESCRIPTION_PATH, DELETE_PATH, prescriptionId.ToString() }, deleteRequest);

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            if (!response.IsSuccessful && response.Type == ApiResultType.InvalidEesztToken)
            {
                await storageService.RemoveItem("eeszt_token");
            }
            return response.Data;
        }

        /// <summary>
        /// True only when a token is stored under eeszt_token and its ValidUntil is strictly later
        /// than the local clock, so a token that expires exactly now counts as invalid; no backend
        /// call is made.
        /// </summary>
        public async Task<bool> EeesztTokenIsValid()
        {
            EesztUserToken token = await storageService.GetItem<EesztUserToken>("eeszt_token");
            return token is not null && token.ValidUntil > DateTime.Now;
        }

    }


}
