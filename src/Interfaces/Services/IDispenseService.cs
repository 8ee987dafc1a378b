/*
 * Dispense operations on a prescription addressed by its int id: create a dispense and its
 * details, edit it, add, edit or delete its products, review it, and fetch receipts or
 * subsidization items. Every method is asynchronous and ends with four optional
 * BackendResultDelegate callbacks, named for success, logic, syntax and unspecified errors, all
 * null by default. The example program calls CreateDispense before CreateDispenseDetails for the
 * same prescription id. It sends the details only when the dispense call returns true.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Velranex.Core.Interfaces.Services;
using Velranex.Prescription.Models.Mdp;

namespace Velranex.Prescription.Interfaces.Services;

public interface IDispenseService
{
    /// <summary>
    /// This overload and the next both return a receipt stream: this one takes a single
    /// prescription id, the next a list of them.
    /// </summary>
    Task<Stream> GetDispenseReceipt(int prescriptionId, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<Stream> GetDispenseReceipt(List<int> prescriptionIds, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// Takes a product id rather than a prescription id and returns a list of Subsidization items.
    /// </summary>
    Task<List<Subsidization>> GetDispenseSubsidization(int productId, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> CreateDispense(int prescriptionId, Prescription.Models.Mdp.Dispense dispense, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> CreateDispenseDetails(int prescriptionId, DispenseDetails details, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// Takes the changes as a string-keyed dictionary of values instead of a typed model.
    /// </summary>
    Task<bool> EditDispense(int prescriptionId, Dictionary<string, object> dispense, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// Takes dispense product entry ids, not prescription product ids.
    /// </summary>
    Task<bool> DeleteDispenseProducts(int prescriptionId, List<int> dispenseProductsEntryIds, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> AddDispenseProducts(int prescriptionId, List<Prescription.Models.Mdp.DispenseProduct> dispenseProducts, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// Each tuple pairs a product entry id with its own value dictionary, so one call carries edits
    /// for several products.
    /// </summary>
    Task<bool> EditDispenseProducts(int prescriptionId, List<(int ProductEntryId, Dictionary<string, object> Path_and_Value)> products, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> DispenseReview(int prescriptionId, string reviewDescription, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> DeleteDispense(int prescriptionId, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> DeleteDispenseReview(int prescriptionId, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
}
