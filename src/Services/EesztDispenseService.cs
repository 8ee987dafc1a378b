using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using AutoMapper;
using Velranex.Core.Dtos.Eeszt;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General;
using Velranex.Core.Shared.General;
using Velranex.Prescription.Dtos.Mdp.Request;
using Velranex.Prescription.Interfaces.Services;

namespace Velranex.Prescription.Implementations.Services
{
    /// <summary>
    /// Forwards dispense operations to the registry through the back end. When the back end reports
    /// the registry authorization as expired, it drops the stored token so later calls are not made
    /// with it.
    /// </summary>
    public class EesztDispenseService : IEesztDispenseService
    {
        #region CONSTANTS

        /// <summary>
        /// Every registry URL takes the form
        /// mdp/eeszt/dispense/&lt;operation&gt;/&lt;prescriptionId&gt;, for example
        /// mdp/eeszt/dispense/add/42.
        /// </summary>
        private const string MDP_PATH = "mdp";
        private const string EESZT_PATH = "eeszt";
        private const string DISPENSE_PATH = "dispense";

        private const string ADD_PATH = "add";

        private const string DETAILS_PATH = "details";

        private const string UPDATE_PATH = "update";

        private const string REVIEW_PATH = "review";

        /// <summary>
        /// Delete does not go through the shared operation helper because its body also carries a
        /// delete description, but it is still sent as a POST.
        /// </summary>
        private const string DELETE_PATH = "delete";

        #endregion

        #region DI

        private readonly IAuthenticatedApiClientServiceV2 authenticatedApiClientService;

        private readonly IStorageService storageService;

        private readonly IErrorService errorService;

        private readonly IMapper mapper;

        #endregion

        #region Public Methods

        /// <summary>
        /// The storage service is fetched from the factory once, here, and reused for every later
        /// token removal.
        /// </summary>
        public EesztDispenseService(IAuthenticatedApiClientServiceV2 authenticatedApiClientService, IErrorService errorService, IMapper mapper, IStorageServiceFactory storageFactory)
        {
            this.authenticatedApiClientService = authenticatedApiClientService;
            this.storageService = storageFactory.GetStorageService(StorageType.SessionStorage);
            this.errorService = errorService;
            this.mapper = mapper;
        }

        /// <summary>
        /// Send an Dispense add request to Eeszt
        /// PrescriptionId and OrganizationName parameter is required to create the current syntax
        /// </summary>
        public async Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseAdd(int prescriptionId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null,
            BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            // The four operations below differ only in the path segment they pass to the shared
            // helper.
            return await EesztDispenseOperation(ADD_PATH, prescriptionId, organizationNickname, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
        }

        /// <summary>
        /// Send an Dispense Details request to Eeszt
        /// PrescriptionId and OrganizationName parameter is required to create the current syntax
        /// </summary>
        public async Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseDetails(int prescriptionId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null,
            BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            return await EesztDispenseOperation(DETAILS_PATH, prescriptionId, organizationNickname, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
        }

        /// <summary>
        /// Send an Dispense Update request to Eeszt
        /// PrescriptionId and OrganizationName parameter is required to create the current syntax
        /// </summary>
        public async Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseUpdate(int prescriptionId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null,
            BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            return await EesztDispenseOperation(UPDATE_PATH, prescriptionId, organizationNickname, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
        }

        /// <summary>
        /// Send an Dispense Review request to Eeszt
        /// PrescriptionId and OrganizationName parameter is required to create the current syntax
        /// </summary>
        public async Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseReview(int prescriptionId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null,
            BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            return await EesztDispenseOperation(REVIEW_PATH, prescriptionId, organizationNickname, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Send a Dispense Operation request to Eeszt
        /// PrescriptionId and OrganizationName parameter is required to create the current syntax
        /// </summary>
        private async Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseOperation(string pathPart, int prescriptionId, string organizationNickname,
            BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null,
            BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            // variable with the request data
            OrganizationNicknameDto request = new OrganizationNicknameDto() { OrganizationNickname = organizationNickname };

            // make the request
            BackendResult<Prescription.Models.Mdp.Eeszt.GetEesztStatus> response = await authenticatedApiClientService.SendAuthenticatedJsonRequest<GetEesztStatusDto, Prescription.Models.Mdp.Eeszt.GetEesztStatus>(
                HttpMethod.Post, new List<string>() { MDP_PATH, EESZT_PATH, DISPENSE_PATH, pathPart, prescriptionId.ToString() }, request);

            // process callbacks
            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            // the eeszt authorization expired
            if (response is { IsSuccessful: false, Type: ApiResultType.EESZTUnauthorized })
            {
                // The token is removed only when the call failed with the registry-unauthorized
                // type. Other failures keep it, and null data is still returned to the caller.
                await this.storageService.RemoveItem("eeszt_token");
            }

            // return the data on one
            return response.Data;
        }
        
        /// <summary>
        /// Send a Dispense Delete request to Eeszt
        /// PrescriptionId and OrganizationName parameter is required to create the current syntax
        /// </summary>
        public async Task<Prescription.Models.Mdp.Eeszt.GetEesztStatus> EesztDispenseDelete(int prescriptionId, string organizationNickname, string deleteDescription,
            BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null,
            BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
        {
            // variable with the request data
            Velranex.Prescription.Dtos.Mdp.Request.MdpDeleteRequest request = new Velranex.Prescription.Dtos.Mdp.Request.MdpDeleteRequest() { OrganizationNickname = organizationNickname, DeleteDescription = deleteDescription};

            // make the request
            BackendResult<Prescription.Models.Mdp.Eeszt.GetEesztStatus> response = await authenticatedApiClientService.SendAuthenticatedJsonRequest<GetEesztStatusDto, Prescription.Models.Mdp.Eeszt.GetEesztStatus>(
                HttpMethod.Post, new List<string>() { MDP_PATH, EESZT_PATH, DISPENSE_PATH, DELETE_PATH, prescriptionId.ToString() }, request);

            // process callbacks
            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

            // the eeszt authorization expired
            if (response is { IsSuccessful: false, Type: ApiResultType.EESZTUnauthorized })
            {
                // This repeats the token-clearing rule of the shared helper, so the two must be
                // kept in step when either changes.
                await this.storageService.RemoveItem("eeszt_token");
            }

            // return the data on one
            return response.Data;
        }
        
        #endregion
    }
}
