/*
 * Declares the asynchronous prescription contract. Lists, headers and counts are queried through
 * an optional QueryObject. One prescription can be looked up by a barcode string, or created from
 * its data and products. Prescriptions are changed, remarked, closed, reopened and deleted by id,
 * and their products are added, changed and removed. Two further queries take a dispense date
 * range instead of a QueryObject. Every member returns a Task and ends with four optional
 * BackendResultDelegate handlers that default to null. CreatePrescription returns the
 * MdPrescription, and the mutating members return Task<bool>.
 */
using Velranex.Core.Dtos.General;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.Technical.Query;
using Velranex.Prescription.Models.Mdp;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace Velranex.Prescription.Interfaces.Services;

public interface IPrescriptionService
{
    Task<List<MdPrescriptionList>> GetPrescription( QueryObject query = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<List<MdPrescriptionList>> GetPrescriptionHeader( QueryObject query = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<int> GetPrescriptionCount( QueryObject query = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<MdpBarcode> GetPrescriptionDataByBarcode( string barcode, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<MdPrescription> CreatePrescription( PrescriptionData prescription, List<PrescriptionProduct> products, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// Takes one PatchData object for the whole prescription, whereas EditPrescriptionProducts
    /// below takes a raw string-keyed dictionary per product.
    /// </summary>
    Task<bool> EditPrescription( int prescriptionId, PatchData prescription, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// The bounds here are DateTimeOffset values. This differs from the finance count and id
    /// queries, which take DateTime.
    /// </summary>
    Task<List<MdPrescription>> GetPrescriptionDispenseTime( DateTimeOffset dispenseStartDate, DateTimeOffset dispenseEndDate, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<int> GetPrescriptionDispenseTimeCount( DateTimeOffset dispenseStartDate, DateTimeOffset dispenseEndDate, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> SetPrescriptionRemark( int prescriptionId, string remark, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// Neither SetPrescriptionClose nor SetPrescriptionOpen takes a state value. Which state is
    /// requested depends only on which of the two methods is called.
    /// </summary>
    Task<bool> SetPrescriptionClose( int prescriptionId, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> SetPrescriptionOpen( int prescriptionId, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<bool> DeletePrescription( int prescriptionId, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// The product members name their key prescriptionEntryId, where the prescription-level members
    /// say prescriptionId; both are plain ints.
    /// </summary>
    Task<bool> AddPrescriptionProducts( int prescriptionEntryId, List<PrescriptionProduct> products, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// Each tuple pairs a product entry id with its own dictionary, so one call can carry different
    /// values for several products. The tuple element names here are capitalised, unlike those in
    /// IFinanceService. This matters only to code that reads the elements by name.
    /// </summary>
    Task<bool> EditPrescriptionProducts( int prescriptionEntryId, List<(int ProductEntryId, Dictionary<string, object> PathData)> products, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// Products are named only by their entry ids. The list holds int ids, not product objects.
    /// </summary>
    Task<bool> DeletePrescriptionProducts( int prescriptionEntryId, List<int> prescriptionProductsEntryIds, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
}
