/*
 * Wraps authenticated HTTP calls for the finance data attached to prescriptions: creating,
 * patching and deleting it, and reading financed products over a dispense date range. Each method
 * builds a list of URL path segments and sends the request through the injected API client. It
 * then awaits the error service with the caller's optional callbacks, so those handlers finish
 * before the method returns. Write methods return only the success flag. Read methods return the
 * mapped data, or an empty list or zero when the call fails.
 */
using AutoMapper;
using Velranex.Core.Dtos.General;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General;
using Velranex.Core.Models.Technical.Query;
using Velranex.Prescription.Dtos.Mdp.Request;
using Velranex.Prescription.Dtos.Mdp.Response;
using Velranex.Prescription.Interfaces.Services;
using Velranex.Prescription.Models.Mdp;
using Velranex.Prescription.Models.MdpFinance;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Velranex.Prescription.Implementations.Services
{
	public class FinanceService : IFinanceService
	{
		/// <summary>
		/// Each method passes these segments in the order listed in its path list; for example,
		/// CreateFinance for prescription 42 sends mdp, finance, 42.
		/// </summary>
		private const string MDP_PATH = "mdp";
		private const string FINANCE_PATH = "finance";
		private const string FINANCE_INFO_PATH = "financeinfo";
		private const string PRODUCTS_PATH = "financedproducts";
		private const string INVALID_PATH = "invalid";
		private const string COUNT_PATH = "count";
		private const string PRODUCTIDS_PATH = "financedproductids";
		/// <summary>
		/// Query filter names used by the read methods; the neakReported filter is added only when
		/// the caller supplies a value.
		/// </summary>
		private const string QUERY_START_DATE = "dispenseStartDate";
		private const string QUERY_END_DATE = "dispenseEndDate";
		private const string QUERY_NEAK_REPORTED = "neakReported";

		private readonly IAuthenticatedApiClientServiceV2 authenticatedApiClientService;
		private readonly IErrorService errorService;
		private readonly IMapper mapper;

		public FinanceService(IAuthenticatedApiClientServiceV2 authenticatedApiClientService, IErrorService errorService, IMapper mapper)
		{
			this.authenticatedApiClientService = authenticatedApiClientService;
			this.errorService = errorService;
			this.mapper = mapper;
		}

		public async Task<bool> CreateFinance(int prescriptionId, FinanceData finance, List<DispenseProduct> products, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
		{
			// The finance data is mapped first, then Products is overwritten with the separately
			// mapped product list, so the request carries the products passed here whatever the
			// first map produced.
			FinanceRequest request = mapper.Map<FinanceData, FinanceRequest>(finance);
			request.Products = mapper.Map<List<FinanceProductRequest>>(products);

			var result = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
				HttpMethod.Post,
				new List<string> { MDP_PATH, FINANCE_PATH, prescriptionId.ToString() },
				request
			);

			// Awaiting the callbacks before returning means any success or error handler has
			// completed by the time the caller receives the bool.
			await errorService.ProcessCallbacks(result, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
			return result.IsSuccessful;
		}

		/// <summary>
		/// The dictionary is sent as the PATCH body unchanged, with no mapping, so only the keys
		/// the caller includes are sent.
		/// </summary>
		public async Task<bool> EditFinance(int prescriptionId, Dictionary<string, object> financePachData, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
		{
			var result = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
				HttpMethod.Patch,
				new List<string> { MDP_PATH, FINANCE_PATH, prescriptionId.ToString() },
				financePachData
			);

			await errorService.ProcessCallbacks(result, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
			return result.IsSuccessful;
		}

		public async Task<bool> EditFinananceInfoOnProducts(int prescriptionId, List<(int productEntryId, Dictionary<string, object> pathData)> products, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
		{
			// Each tuple becomes one EditProductRequest. Select is deferred, so the tuples are
			// read when the sequence is enumerated for the request body, not at this line.
			var editProducts = products.Select(t => new EditProductRequest
			{
				ProductEntryId = t.productEntryId,
				PathData = t.pathData
			});

			var result = await authenticatedApiClientService.SendAuthenticatedJsonRequest(
				HttpMethod.Patch,
				new List<string> { MDP_PATH, FINANCE_PATH, FINANCE_INFO_PATH, prescriptionId.ToString() },
				editProducts
			);

			await errorService.ProcessCallbacks(result, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
			return result.IsSuccessful;
		}

		public async Task<bool> DeleteFinance(int prescriptionId, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
		{
			// A DELETE carries no body, so the overload without a JSON payload is used.
			var result = await authenticatedApiClientService.SendAuthenticatedRequest(
				HttpMethod.Delete,
				new List<string> { MDP_PATH, FINANCE_PATH, prescriptionId.ToString() }
			);

			await errorService.ProcessCallbacks(result, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);
			return result.IsSuccessful;
		}

		public async Task<List<FinancedProducts>> GetFinanceProducts(DateTimeOffset startDate, DateTimeOffset endDate, bool? neakReported, QueryObject query = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
		{
			// A caller-supplied query is changed in place: the date filters, and neakReported if
			// given, are added to that object rather than to a copy, so reusing one QueryObject
			// across calls adds them again.
			if (query == null) query = new QueryObject();
			query.AddFilter(QUERY_START_DATE, startDate);
			query.AddFilter(QUERY_END_DATE, endDate);
			// Null means the flag is not filtered; both true and false are sent as a filter.
			if(neakReported != null)
				query.AddFilter(QUERY_NEAK_REPORTED, neakReported);

			// The first type argument is the response DTO and the second is the type of
			// result.Data, which is the model list returned below.
			var result = await authenticatedApiClientService.SendAuthenticatedRequest<List<FinancedProductsResponse>, List<FinancedProducts>>(
				HttpMethod.Get,
				new List<string> { MDP_PATH, FINANCE_PATH, PRODUCTS_PATH },
				queryParams: query.GetQueryParams());

			await errorService.ProcessCallbacks(result, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

			// A failed call and a call that returns null data both yield an empty list, so only
			// the callbacks distinguish a failure from a range with no products.
			return result.IsSuccessful && result.Data != null ? result.Data : new List<FinancedProducts>();
		}

		/// <summary>
		/// Sends the same filters as GetFinanceProducts, but takes DateTime rather than
		/// DateTimeOffset, and targets the count segment under financedproducts.
		/// </summary>
		public async Task<int> GetFinanceProductsCount(DateTime startDate, DateTime endDate, bool? neakReported, QueryObject query = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
		{
			if (query == null) query = new QueryObject();
			query.AddFilter(QUERY_START_DATE, startDate);
			query.AddFilter(QUERY_END_DATE, endDate);
			if (neakReported != null)
				query.AddFilter(QUERY_NEAK_REPORTED, neakReported);

			var result = await authenticatedApiClientService.SendAuthenticatedRequest<int, int>(
				HttpMethod.Get,
				new List<string> { MDP_PATH, FINANCE_PATH, PRODUCTS_PATH, COUNT_PATH },
				queryParams: query.GetQueryParams());

			await errorService.ProcessCallbacks(result, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

			// A failed call returns 0, which looks the same as a successful call that counted no
			// products.
			return result.IsSuccessful ? result.Data : 0;
		}

		/// <summary>
		/// Only the two date filters are applied; this endpoint takes no neakReported filter.
		/// </summary>
		public async Task<List<InvalidPrescriptionForFinanceReport>> GetInvalidFinanceProducts(DateTimeOffset startDate, DateTimeOffset endDate, QueryObject query = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
		{
			if (query == null) query = new QueryObject();
			query.AddFilter(QUERY_START_DATE, startDate);
			query.AddFilter(QUERY_END_DATE, endDate);

			var result = await authenticatedApiClientService.SendAuthenticatedRequest<List<InvalidPrescriptionForFinanceReportResponse>, List<InvalidPrescriptionForFinanceReport>>(
				HttpMethod.Get,
				new List<string> { MDP_PATH, FINANCE_PATH, PRODUCTS_PATH, INVALID_PATH },
				queryParams: query.GetQueryParams());

			await errorService.ProcessCallbacks(result, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

			return result.IsSuccessful && result.Data != null ? result.Data : new List<InvalidPrescriptionForFinanceReport>();
		}

		/// <summary>
		/// Uses the same filters as GetFinanceProducts but targets the financedproductids segment.
		/// It returns an empty list when the call fails or the data is null.
		/// </summary>
		public async Task<List<FinancedProductIds>> GetFinanceProductIds(DateTime startDate, DateTime endDate, bool? neakReported, QueryObject query = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null)
		{
			if (query == null) query = new QueryObject();
			query.AddFilter(QUERY_START_DATE, startDate);
			query.AddFilter(QUERY_END_DATE, endDate);
			if (neakReported != null)
				query.AddFilter(QUERY_NEAK_REPORTED, neakReported);

			var result = await authenticatedApiClientService.SendAuthenticatedRequest<List<FinancedProductIdsResponse>, List<FinancedProductIds>>(
				HttpMethod.Get,
				new List<string> { MDP_PATH, FINANCE_PATH, PRODUCTIDS_PATH },
				queryParams: query.GetQueryParams());

			await errorService.ProcessCallbacks(result, onSuccess, onLogicError, onSyntaxError, onUnspecifiedError);

			return result.IsSuccessful && result.Data != null ? result.Data : new List<FinancedProductIds>();
		}
	}
}
