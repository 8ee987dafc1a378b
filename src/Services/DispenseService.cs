using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AutoMapper;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General;
using Velranex.Prescription.Dtos.Mdp.Request;
using Velranex.Prescription.Dtos.Mdp.Response;
using Velranex.Prescription.Interfaces.Services;
using Velranex.Prescription.Models.Mdp;

namespace Velranex.Prescription.Implementations.Services;

/// <summary>
/// Thin client over the dispense endpoints. Every method builds its URL from the path constants in
/// a fixed order, sends it through the authenticated client, runs the caller's callbacks on the
/// result and returns the outcome. Reordering the path parts changes which endpoint is reached.
/// </summary>
public class DispenseService : IDispenseService
{
    #region CONSTANTS

    /// <summary>
    /// First segment of every URL here, for example mdp/dispense/42 for prescription 42.
    /// </summary>
    private const string MDP_PATH = "mdp";

    private const string DISPENSE_PATH = "dispense";

    private const string DETAILS_PATH = "details";

    private const string REVIEW_PATH = "review";

    /// <summary>
    /// Products are a separate segment under dispense; the HTTP method (POST, PATCH or DELETE)
    /// picks the operation.
    /// </summary>
    private const string PRODUCT_PATH = "dispenseproduct";

    /// <summary>
    /// receipt pathpart
    /// </summary>
    private const string RECEIPT_PATH = "receipt";

    /// <summary>
    /// The plural path takes a comma-joined id list, so ids 3, 7 and 9 go out as
    /// mdp/dispense/receipts/3,7,9. An empty list leaves the last segment empty.
    /// </summary>
    private const string RECEIPTS_PATH = "receipts";

    /// <summary>
    /// Subsidizations are looked up by product id, not by prescription id.
    /// </summary>
    private const string SUBSIDIZATION_PATH = "subsidization";

    #endregion

    #region DI

    private readonly IAuthenticatedApiClientServiceV2 authenticatedApiClientService;

    private readonly IErrorService errorService;

    private readonly IMapper mapper;

    #endregion

    #region Public Methods

    /// <summary>
    /// The mapper turns models into request DTOs before sending, so every model passed in here
    /// needs a mapping registered in its configuration.
    /// </summary>
    public DispenseService(IAuthenticatedApiClientServiceV2 authenticatedApiClientService, IErrorService errorService, IMapper mapper)
    {
        this.authenticatedApiClientService = authenticatedApiClientService;
        this.errorService = errorService;
        this.mapper = mapper;
    }

    /// <summary>
    /// Get Dispense receipt for selected Prescription
    /// PrescriptionID is passed in the url
    /// </summary>
    public async Task<Stream> GetDispenseReceipt(int prescriptionId, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
    {
        // Variable with responce, simple result type
        BackendResult<Stream> response;
        
        // request api with one parameter
        response = await authenticatedApiClientService.SendAuthenticatedRequest<Stream, Stream>(
            HttpMethod.Get, new List<string>() { MDP_PATH, DISPENSE_PATH, RECEIPT_PATH, prescriptionId.ToString() });
        
        // Process Your Callbacks from Standard Request method
        await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

        // Return the data from result
        return response.Data;
    }

    /// <summary>
    /// Get Dispense receipt for multiple Prescription
    /// Array PrescriptionID is passed in the url
    /// </summary>
    public async Task<Stream> GetDispenseReceipt(List<int> prescriptionIds, BackendResultDelegate onSuccess = null, 
        BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
    {
        // Variable with responce, simple result type
        BackendResult<Stream> response;
        
        // request api with one parameter
        response = await authenticatedApiClientService.SendAuthenticatedRequest<Stream, Stream>(
            HttpMethod.Get, new List<string>() { MDP_PATH, DISPENSE_PATH, RECEIPTS_PATH, string.Join(",", prescriptionIds) });
        
        // Process Your Callbacks from Standard Request method
        await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

        // Return the data from result
        return response.Data;
    }

    /// <summary>
    /// Get Dispense subsidizations
    /// Product ID is passed in URL
    /// </summary>
    public async Task<List<Subsidization>> GetDispenseSubsidization(int productId, BackendResultDelegate onSuccess = null,
        BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
    {
        // Variable with responce, complex result type
        BackendResult<List<Subsidization>> response;
        
        // request api with one parameter
        response = await authenticatedApiClientService.SendAuthenticatedRequest<List<SubsidizationResponse>, List<Subsidization>>(
            HttpMethod.Get, new List<string>() { MDP_PATH, DISPENSE_PATH, SUBSIDIZATION_PATH, productId.ToString() });
        
        // Process Your Callbacks from Standard Request method
        await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
        
        // check if successful and if data is provided
        if (response.IsSuccessful && response.Data != null)
        {
            // return the data if any
            return response.Data;
        }

        // if not successful or null return an empty list
        return new List<Subsidization>();
    }

    /// <summary>
    /// Create a single Dispense
    /// Dispense model is sent in the Request Body - parameter named dispense
    /// </summary>
    public async Task<bool> CreateDispense(int prescriptionId, Prescription.Models.Mdp.Dispense dispense, 
        BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
    {
        // Map From Model to Dto
        DispenseRequest request = mapper.Map<Prescription.Models.Mdp.Dispense, DispenseRequest>(dispense);
        
        // Variable with responce, simple result type
        BackendResult response;
        
        // request api with one parameter
        response = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
            HttpMethod.Post, new List<string>() { MDP_PATH, DISPENSE_PATH, prescriptionId.ToString() }, request);
        
        // Process Your Callbacks from Standard Request method
        await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

        // return okay is the response was successful
        return response.IsSuccessful;
    }

    /// <summary>
    /// Create Dispense details
    /// DispenseDetailsRequest Model is passed in the request body in the details parameter
    /// </summary>
    public async Task<bool> CreateDispenseDetails(int prescriptionId, DispenseDetails details, BackendResultDelegate onSuccess = null,
        BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
    {
        // Map From Model to Dto
        DispenseDetailsRequest request = mapper.Map<DispenseDetails, DispenseDetailsRequest>(details);

        // Variable with responce, simple result type
        BackendResult response;
        
        // request api with one parameter
        response = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
            HttpMethod.Post, new List<string>() { MDP_PATH, DISPENSE_PATH, DETAILS_PATH, prescriptionId.ToString() }, request);
        
        // Process Your Callbacks from Standard Request method
        await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

        // return okay is the response was successful
        return response.IsSuccessful;
    }

    /// <summary>
    /// Edit an existing dispense
    /// Path and Value pairs are passed in the request body
    /// </summary>
    public async Task<bool> EditDispense(int prescriptionId, Dictionary<string, object> dispense,
        BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
    {
        // The dictionary is sent as the body as it stands, with no mapping, so its keys must
        // already be the path names the back end expects to patch.
        BackendResult response;

        // request api with one parameter
        response = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
            HttpMethod.Patch, new List<string>() { MDP_PATH, DISPENSE_PATH, prescriptionId.ToString() }, dispense);

        // Process Your Callbacks from Standard Request method
        await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

        // return okay is the response was successful
        return response.IsSuccessful;
    }

    /// <summary>
    /// Delete Dispense Products
    /// List of Dispense Product Entry IDs in the request body
    /// </summary>
    public async Task<bool> DeleteDispenseProducts(int prescriptionId, List<int> dispenseProductsEntryIds,
        BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
    {
        // Variable with responce, simple result type
        BackendResult response;
        
        // request api with one parameter
        response = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
            HttpMethod.Delete, new List<string>() { MDP_PATH, DISPENSE_PATH, PRODUCT_PATH, prescriptionId.ToString() }, dispenseProductsEntryIds);
        
        // Process Your Callbacks from Standard Request method
        await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

        // return okay is the response was successful
        return response.IsSuccessful;
    }

    /// <summary>
    /// Add Dispense Products
    /// List of Dispense Products in the request body
    /// </summary>
    public async Task<bool> AddDispenseProducts(int prescriptionId, List<Prescription.Models.Mdp.DispenseProduct> dispenseProducts,
        BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
    {
        // Map From Models to Dtos
        List<DispenseProductRequest> request = mapper.Map<List<DispenseProductRequest>>(dispenseProducts);
        
        // Variable with responce, simple result type
        BackendResult response;
        
        // request api with one parameter
        response = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
            HttpMethod.Post, new List<string>() { MDP_PATH, DISPENSE_PATH, PRODUCT_PATH, prescriptionId.ToString() }, request);
        
        // Process Your Callbacks from Standard Request method
        await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

        // return okay is the response was successful
        return response.IsSuccessful;
    }

    /// <summary>
    /// Edit existing dispense products
    /// edit path and value pairs and productentryid list is passed in the request body
    /// </summary>
    public async Task<bool> EditDispenseProducts(int prescriptionId, List<(int ProductEntryId, Dictionary<string, object> Path_and_Value)> products,
        BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
    {

        // variable with result
        BackendResult response;

        // convert the input to the expected type
        IEnumerable<EditProductRequest> patchRequests = products.Select(t => new EditProductRequest() { ProductEntryId = t.ProductEntryId, PathData = t.Path_and_Value});
        
        // request using json request method
        response = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
            HttpMethod.Patch, new List<string>() { MDP_PATH, DISPENSE_PATH, PRODUCT_PATH, prescriptionId.ToString() }, patchRequests);
        
        // Process Your Callbacks from Standard Request method
        await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

        // return okay is the response was successful
        return response.IsSuccessful;
    }

    /// <summary>
    /// Review Dispense
    /// review description is passed in the request body
    /// </summary>
    public async Task<bool> DispenseReview(int prescriptionId, string reviewDescription,
        BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
    {
        // The description is wrapped in a request object so the body is a JSON object rather than
        // a bare string.
        ReviewDispenseRequest request = new ReviewDispenseRequest() { ReviewDescription = reviewDescription };
        
        // Variable with responce, simple result type
        BackendResult response;
        
        // request api with one parameter
        response = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
            HttpMethod.Post, new List<string>() { MDP_PATH, DISPENSE_PATH, REVIEW_PATH, prescriptionId.ToString() }, request);
        
        // Process Your Callbacks from Standard Request method
        await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
        
        // return okay is the response was successful
        return response.IsSuccessful;
    }

    /// <summary>
    /// Delete Dispense
    /// doesn't require any special data
    /// the PrescriptionID it passed in the URL
    /// </summary>
    public async Task<bool> DeleteDispense(int prescriptionId, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
    {
        // Variable with responce, simple result type
        BackendResult response;
        
        // request api with one parameter
        response = await authenticatedApiClientService.SendAuthenticatedRequest(
            HttpMethod.Delete, new List<string>() { MDP_PATH, DISPENSE_PATH, prescriptionId.ToString() });

        // Callbacks run before the result is returned, so a caller sees its callback fire before
        // the awaited bool comes back.
        await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

        // return okay is the response was successful
        return response.IsSuccessful;
    }

    /// <summary>
    /// Delete Review from Dispense
    /// no special data required, just prescriptionId
    /// passed in the url
    /// </summary>
    public async Task<bool> DeleteDispenseReview(int prescriptionId, BackendResultDelegate onSuccess = null,
        BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
    {
        // Variable with responce, simple result type
        BackendResult response;
        
        // request api with one parameter
        response = await authenticatedApiClientService.SendAuthenticatedRequest(HttpMethod.Delete, new List<string>() { MDP_PATH, DISPENSE_PATH, REVIEW_PATH, prescriptionId.ToString() });
        // This shares the review path with DispenseReview; only the HTTP method tells creating a
        // review apart from deleting one.
        await errorService.ProcessCallbacks(response, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

        // return okay is the response was successful
        return response.IsSuccessful;
    }

    #endregion
}
