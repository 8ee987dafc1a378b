/*
 * Exposes the backend's prescription endpoints, all rooted at the mdp/prescription route, as async
 * calls. Every method follows the same path: it builds an ordered list of route segments from the
 * constants and any ids, optionally builds query parameters from a QueryObject, sends the request
 * through the authenticated API client, then awaits the error service so the matching callback
 * fires before the result is returned. The class holds only its three injected services, so calls
 * share no state and can run in any order. On an unsuccessful response, reads fall back to an
 * empty list, zero or null, and writes return false.
 */
using Velranex.Core.Dtos.General;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.Technical.Query;
using Velranex.Core.Models.General;
using Velranex.Prescription.Interfaces.Services;
using Velranex.Prescription.Models.Mdp;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using AutoMapper;
using Velranex.Core.Shared.General;
using System;
using System.Linq;

namespace Velranex.Prescription.Implementations.Services
{
    /// <summary>
    /// Each public method takes the same four optional callbacks and passes them straight to the
    /// error service, so any of them may be null.
    /// </summary>
    public class PrescriptionService : IPrescriptionService
    {
        /// <summary>
        /// Route segments. Each method lists them in route order; for example, closing prescription
        /// 42 passes mdp, prescription, 42, close. The same segments with a different HTTP method
        /// reach different operations: GET on mdp/prescription lists prescriptions and POST on it
        /// creates one.
        /// </summary>
        private const string MDP_PATH = "mdp";
        private const string PRESCRIPTION_PATH = "prescription";
        private const string PRESCRIPTION_PRODUCT_PATH = "prescriptionproduct";
        private const string COUNT_PATH = "count";
        private const string DISPENSETIME_PATH = "dispensetime";
        private const string CLOSE_PATH = "close";
        private const string OPEN_PATH = "open";
        private const string REMARK_PATH = "remark";
        private const string BARCODE_PATH = "extrabarcode";
        private const string HEADER_PATH = "header";

        /// <summary>
        /// Filter field names handed to QueryObject.AddFilter by the barcode lookup and by the two
        /// dispense-time methods. Renaming one changes the filter sent to the server.
        /// </summary>
        private const string QUERY_DISPENSED_START_DATE = "dispenseStartDate";
        private const string QUERY_DISPENSED_END_DATE = "dispenseEndDate";
        private const string QUERY_BARCODE = "barcodeString";

        /// <summary>
        /// The injected collaborators are set once in the constructor and never reassigned. The API
        /// client sends the requests, the error service dispatches callbacks and the mapper
        /// converts domain models to request DTOs.
        /// </summary>
        private readonly IAuthenticatedApiClientServiceV2 authenticatedApiClientService;
        private readonly IErrorService errorService;
        private readonly IMapper mapper;

        public PrescriptionService(
                            IAuthenticatedApiClientServiceV2 authenticatedApiClientService,
                            IErrorService errorService,
                            IMapper mapper)
        {
            this.authenticatedApiClientService = authenticatedApiClientService;
            this.errorService = errorService;
            this.mapper = mapper;
        }

        public async Task<List<MdPrescriptionList>> GetPrescription(
                                    QueryObject query = null,
                                    BackendResultDelegate onSuccess = null,
                                    BackendResultDelegate onLogicError = null,
                                    BackendResultDelegate onSyntaxError = null,
                                    BackendResultDelegate onUnspecifiedError = null)
        {
            // The first type argument is the response DTO type and the second is the model type
            // returned in response.Data. The null-conditional on query means a call without a
            // QueryObject passes null query parameters instead of throwing.
            var response = await authenticatedApiClientService.SendAuthenticatedRequest<List<Velranex.Prescription.Dtos.Mdp.Response.MdpResponse>, List<MdPrescriptionList>>(
                HttpMethod.Get,
                new List<string>(){ MDP_PATH, PRESCRIPTION_PATH },
                null,
                query?.GetQueryParams()
            );

            // The callbacks are awaited here, before the result is returned, so anything a
            // callback does is finished by the time the caller sees the list.
            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            
            // An empty list is returned both on failure and on a successful response with null
            // data. Callers can iterate the result without a null check, but they cannot tell
            // those cases from a true empty result except through the callbacks.
            return response.IsSuccessful && response.Data != null ? response.Data : new List<MdPrescriptionList>();
        }

        public async Task<List<MdPrescriptionList>> GetPrescriptionHeader(
                                    QueryObject query = null,
                                    BackendResultDelegate onSuccess = null,
                                    BackendResultDelegate onLogicError = null,
                                    BackendResultDelegate onSyntaxError = null,
                                    BackendResultDelegate onUnspecifiedError = null)
        {
            // This uses the same request and response types as GetPrescription and differs only by
            // the extra header segment. The server therefore decides how much of each prescription
            // is filled in.
            var response = await authenticatedApiClientService.SendAuthenticatedRequest<List<Velranex.Prescription.Dtos.Mdp.Response.MdpResponse>, List<MdPrescriptionList>>(
                HttpMethod.Get,
                new List<string>(){ MDP_PATH, PRESCRIPTION_PATH, HEADER_PATH },
                null,
                query?.GetQueryParams()
            );

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            
            return response.IsSuccessful && response.Data != null ? response.Data : new List<MdPrescriptionList>();
        }

        public async Task<int> GetPrescriptionCount(
                                    QueryObject query = null,
                                    BackendResultDelegate onSuccess = null,
                                    BackendResultDelegate onLogicError = null,
                                    BackendResultDelegate onSyntaxError = null,
                                    BackendResultDelegate onUnspecifiedError = null)
        {
            // Both type arguments are int, so the count is taken as returned, with no DTO step.
            var response = await authenticatedApiClientService.SendAuthenticatedRequest<int, int>(
                HttpMethod.Get,
                new List<string>(){ MDP_PATH, PRESCRIPTION_PATH, COUNT_PATH },
                null,
                query?.GetQueryParams()
            );

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            
            // Failure yields 0, which looks the same as a real count of zero. Use onLogicError or
            // the other callbacks to tell them apart.
            return response.IsSuccessful ? response.Data : 0;
        }

        public async Task<MdpBarcode> GetPrescriptionDataByBarcode(
                                    string barcode,
                                    BackendResultDelegate onSuccess = null,
                                    BackendResultDelegate onLogicError = null,
                                    BackendResultDelegate onSyntaxError = null,
                                    BackendResultDelegate onUnspecifiedError = null)
        {
            // The barcode is sent as a query filter with FilterType.Equal rather than as a route
            // segment, under the name in QUERY_BARCODE.
            var query = new QueryObject();
            query.AddFilter(QUERY_BARCODE, barcode, FilterType.Equal);

            var response = await authenticatedApiClientService.SendAuthenticatedRequest<Velranex.Prescription.Dtos.Mdp.Response.MdpBarcodeResponse, MdpBarcode>(
                HttpMethod.Get,
                new List<string>(){ MDP_PATH, PRESCRIPTION_PATH, BARCODE_PATH },
                null,
                query.GetQueryParams()
            );

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            
            // This returns response.Data only when the call succeeded. An unsuccessful response
            // yields null even if it carried data, so callers must null-check the result.
            return response.IsSuccessful && response.Data != null ? response.Data : null;
        }


        public async Task<MdPrescription> CreatePrescription(
                                    PrescriptionData prescription, List<PrescriptionProduct> products,
                                    BackendResultDelegate onSuccess = null,
                                    BackendResultDelegate onLogicError = null,
                                    BackendResultDelegate onSyntaxError = null,
                                    BackendResultDelegate onUnspecifiedError = null)
        {
            // Products are mapped on their own and assigned after the main mapping. Reordering
            // these two lines would let any Products value set by the first Map survive.
            var request = mapper.Map<Velranex.Prescription.Dtos.Mdp.Request.MdpRequest>(prescription);
            request.Products = mapper.Map<List<Velranex.Prescription.Dtos.Mdp.Request.MdpProductRequest>>(products);

            // The JSON variant sends the request DTO as the body of a POST to mdp/prescription.
            // The server's MdpResponse comes back as the created MdPrescription.
            var response = await authenticatedApiClientService.SendAuthenticatedJsonRequest<Velranex.Prescription.Dtos.Mdp.Response.MdpResponse, MdPrescription>(
                HttpMethod.Post,
                new List<string>() { MDP_PATH, PRESCRIPTION_PATH },
                request
            );

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            
            return response.IsSuccessful && response.Data != null ? response.Data : null;
        }

        /// <summary>
        /// This returns only the success flag. The edited prescription is not fetched again, so
        /// callers wanting fresh data must call a getter.
        /// </summary>
        public async Task<bool> EditPrescription(
                            int prescriptionId, PatchData prescription,
                            BackendResultDelegate onSuccess = null,
                            BackendResultDelegate onLogicError = null,
                            BackendResultDelegate onSyntaxError = null,
                            BackendResultDelegate onUnspecifiedError = null)
        {
            // The non-generic overload expects no response data. The PatchData object is sent as
            // the JSON body to mdp/prescription/{id}.
            var response = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
                HttpMethod.Patch,
                new List<string>() { MDP_PATH, PRESCRIPTION_PATH, prescriptionId.ToString() },
                prescription
            );

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            
            return response.IsSuccessful;
        }

        public async Task<List<MdPrescription>> GetPrescriptionDispenseTime(
                            DateTimeOffset dispenseStartDate, DateTimeOffset dispenseEndDate,
                            BackendResultDelegate onSuccess = null,
                            BackendResultDelegate onLogicError = null,
                            BackendResultDelegate onSyntaxError = null,
                            BackendResultDelegate onUnspecifiedError = null)
        {
            // Both bounds use FilterType.Equal under separate names, so the server reads the
            // window from the two parameter names rather than from the filter type.
            QueryObject query = new QueryObject();
            query.AddFilter(QUERY_DISPENSED_START_DATE, dispenseStartDate, FilterType.Equal);
            query.AddFilter(QUERY_DISPENSED_END_DATE, dispenseEndDate, FilterType.Equal);

            var response = await authenticatedApiClientService.SendAuthenticatedRequest<List<Velranex.Prescription.Dtos.Mdp.Response.MdpResponse>, List<MdPrescription>>(
                HttpMethod.Get,
                new List<string>() { MDP_PATH, PRESCRIPTION_PATH, DISPENSETIME_PATH },
                null,
                query.GetQueryParams()
            );

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            
            return response.IsSuccessful && response.Data != null ? response.Data : new List<MdPrescription>();
        }

        /// <summary>
        /// This builds exactly the same two filters as GetPrescriptionDispenseTime and adds a
        /// trailing count segment. Keep the two in step so the count matches the list it is meant
        /// to page.
        /// </summary>
        public async Task<int> GetPrescriptionDispenseTimeCount(
                            DateTimeOffset dispenseStartDate, DateTimeOffset dispenseEndDate,
                            BackendResultDelegate onSuccess = null,
                            BackendResultDelegate onLogicError = null,
                            BackendResultDelegate onSyntaxError = null,
                            BackendResultDelegate onUnspecifiedError = null)
        {
            QueryObject query = new QueryObject();
            query.AddFilter(QUERY_DISPENSED_START_DATE, dispenseStartDate, FilterType.Equal);
            query.AddFilter(QUERY_DISPENSED_END_DATE, dispenseEndDate, FilterType.Equal);

            var response = await authenticatedApiClientService.SendAuthenticatedRequest<int, int>(
                HttpMethod.Get,
                new List<string>() { MDP_PATH, PRESCRIPTION_PATH, DISPENSETIME_PATH, COUNT_PATH },
                null,
                query.GetQueryParams()
            );

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            
            return response.IsSuccessful ? response.Data : 0;
        }

        public async Task<bool> SetPrescriptionRemark(
                            int prescriptionId, string remark,
                            BackendResultDelegate onSuccess = null,
                            BackendResultDelegate onLogicError = null,
                            BackendResultDelegate onSyntaxError = null,
                            BackendResultDelegate onUnspecifiedError = null)
        {
            // The remark is wrapped in a RemarkRequest so the PUT body is a JSON object rather
            // than a bare string.
            var request = new Velranex.Prescription.Dtos.Mdp.Request.RemarkRequest();
            request.Remark = remark;

            var response = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
                HttpMethod.Put,
                new List<string>() { MDP_PATH, PRESCRIPTION_PATH, prescriptionId.ToString(), REMARK_PATH },
                request
            );

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            
            return response.IsSuccessful;
        }

        public async Task<bool> SetPrescriptionClose(
                            int prescriptionId,
                            BackendResultDelegate onSuccess = null,
                            BackendResultDelegate onLogicError = null,
                            BackendResultDelegate onSyntaxError = null,
                            BackendResultDelegate onUnspecifiedError = null)
        {
            // Closing and opening send POSTs with no body. The prescription id and the action
            // segment in the route are the whole request.
            var response = await authenticatedApiClientService.SendAuthenticatedRequest(
                HttpMethod.Post,
                new List<string>() { MDP_PATH, PRESCRIPTION_PATH, prescriptionId.ToString(), CLOSE_PATH }
            );

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            
            return response.IsSuccessful;
        }

        public async Task<bool> SetPrescriptionOpen(
                            int prescriptionId,
                            BackendResultDelegate onSuccess = null,
                            BackendResultDelegate onLogicError = null,
                            BackendResultDelegate onSyntaxError = null,
                            BackendResultDelegate onUnspecifiedError = null)
        {
            var response = await authenticatedApiClientService.SendAuthenticatedRequest(
                HttpMethod.Post,
                new List<string>() { MDP_PATH, PRESCRIPTION_PATH, prescriptionId.ToString(), OPEN_PATH }
            );

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            
            return response.IsSuccessful;
        }

        /// <summary>
        /// The id goes in the route and no body is sent. This contrasts with
        /// DeletePrescriptionProducts, which puts its ids in a JSON body.
        /// </summary>
        public async Task<bool> DeletePrescription(
                            int prescriptionId,
                            BackendResultDelegate onSuccess = null,
                            BackendResultDelegate onLogicError = null,
                            BackendResultDelegate onSyntaxError = null,
                            BackendResultDelegate onUnspecifiedError = null)
        {
            var response = await authenticatedApiClientService.SendAuthenticatedRequest(
                HttpMethod.Delete,
                new List<string>() { MDP_PATH, PRESCRIPTION_PATH, prescriptionId.ToString() }
            );

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            
            return response.IsSuccessful;
        }

        /// <summary>
        /// The response is typed as MdpResponse to MdPrescription, but only IsSuccessful is
        /// returned, so any prescription data in the response is dropped.
        /// </summary>
        public async Task<bool> AddPrescriptionProducts(
                                    int prescriptionEntryId, List<PrescriptionProduct> products,
                                    BackendResultDelegate onSuccess = null,
                                    BackendResultDelegate onLogicError = null,
                                    BackendResultDelegate onSyntaxError = null,
                                    BackendResultDelegate onUnspecifiedError = null)
        {
            // The whole product list is mapped in one call and sent as a JSON array. There is no
            // per-product request, so the server receives every product at once.
            var request = mapper.Map<List<Velranex.Prescription.Dtos.Mdp.Request.MdpProductRequest>>(products);
            
            var response = await authenticatedApiClientService.SendAuthenticatedJsonRequest<Velranex.Prescription.Dtos.Mdp.Response.MdpResponse, MdPrescription>(
                HttpMethod.Post,
                new List<string>() { MDP_PATH, PRESCRIPTION_PATH, PRESCRIPTION_PRODUCT_PATH, prescriptionEntryId.ToString() },
                request
            );

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            
            return response.IsSuccessful;
        }


        public async Task<bool> EditPrescriptionProducts(
                            int prescriptionEntryId, List<(int ProductEntryId, Dictionary<string, object> PathData)> products,
                            BackendResultDelegate onSuccess = null,
                            BackendResultDelegate onLogicError = null,
                            BackendResultDelegate onSyntaxError = null,
                            BackendResultDelegate onUnspecifiedError = null)
        {
            // Each tuple becomes an EditProductRequest that pairs a product entry id with its
            // field-to-value dictionary. Select is lazy, so the projection runs only when the
            // client enumerates the request. A null products list makes Select throw before any
            // request is sent.
            var request = products.Select(t => new Velranex.Prescription.Dtos.Mdp.Request.EditProductRequest()
            {
                ProductEntryId = t.ProductEntryId,
                PathData = t.PathData
            });
            
            // The same route as AddPrescriptionProducts and DeletePrescriptionProducts is reused
            // here with PATCH. Only the HTTP method tells add, edit and delete apart.
            var response = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
                HttpMethod.Patch,
                new List<string>() { MDP_PATH, PRESCRIPTION_PATH, PRESCRIPTION_PRODUCT_PATH, prescriptionEntryId.ToString() },
                request
            );

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            
            return response.IsSuccessful;
        }


        public async Task<bool> DeletePrescriptionProducts(
                            int prescriptionEntryId, List<int> prescriptionProductsEntryIds,
                            BackendResultDelegate onSuccess = null,
                            BackendResultDelegate onLogicError = null,
                            BackendResultDelegate onSyntaxError = null,
                            BackendResultDelegate onUnspecifiedError = null)
        {

            // DELETE carries the product entry ids as a JSON array body, while the prescription
            // entry id stays in the route.
            var response = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
                HttpMethod.Delete,
                new List<string>() { MDP_PATH, PRESCRIPTION_PATH, PRESCRIPTION_PRODUCT_PATH, prescriptionEntryId.ToString() },
                prescriptionProductsEntryIds
            );

            await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
            
            return response.IsSuccessful;
        }
    }
}
