/*
 * Declares an asynchronous finance contract keyed by prescription id. It covers creating finance
 * data together with a list of dispensed products, changing it through string-keyed dictionaries,
 * and deleting it. It also covers querying, within a date range, financed products, their ids,
 * their count, or InvalidPrescriptionForFinanceReport entries. Every member returns a Task and
 * ends with the same four optional BackendResultDelegate parameters, which default to null, so
 * callers pass only the handlers they need. Mutating members return Task<bool>. Queries return
 * lists or an int and also accept an optional QueryObject.
 */
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.Technical.Query;
using Velranex.Prescription.Models.Mdp;
using Velranex.Prescription.Models.MdpFinance;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Velranex.Prescription.Interfaces.Services;

public interface IFinanceService
{
    Task<bool> CreateFinance(int prescriptionId, FinanceData finance, List<DispenseProduct> products, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> EditFinance(int prescriptionId, Dictionary<string, object> financePachData, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// Each tuple pairs one product entry id with its own string-keyed dictionary, so one call can
    /// carry different values for several products of the same prescription.
    /// </summary>
    Task<bool> EditFinananceInfoOnProducts(int prescriptionId, List<(int productEntryId, Dictionary<string, object> pathData)> products, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> DeleteFinance(int prescriptionId, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<List<FinancedProducts>> GetFinanceProducts(DateTimeOffset startDate, DateTimeOffset endDate, bool? neakReported, QueryObject query = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// This and GetFinanceProductIds take DateTime bounds, while GetFinanceProducts and
    /// GetInvalidFinanceProducts take DateTimeOffset. A caller that shares one range across these
    /// calls must convert between the two types.
    /// </summary>
    Task<int> GetFinanceProductsCount(DateTime startDate, DateTime endDate, bool? neakReported, QueryObject query = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<List<InvalidPrescriptionForFinanceReport>> GetInvalidFinanceProducts(DateTimeOffset startDate, DateTimeOffset endDate, QueryObject query = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<List<FinancedProductIds>> GetFinanceProductIds(DateTime startDate, DateTime endDate, bool? neakReported, QueryObject query = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
}
