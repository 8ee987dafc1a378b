/*
 * Prescription calls toward Eeszt: validate a local prescription for an Operation, list headers
 * for a patient in a date range, fetch or import one by EesztId, import its dispense, add or
 * delete one, and check the token. Local prescriptions are addressed by int id and remote ones by
 * the EesztId string. Every member except the token check takes an organization nickname and four
 * optional result callbacks.
 */
using Velranex.Core.Interfaces.Services;
using Velranex.Prescription.Models.Mdp;
using Velranex.Prescription.Models.Mdp.Eeszt;
using FluentValidation.Results;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Operation = Velranex.Prescription.Shared.Common.Operation;

namespace Velranex.Prescription.Interfaces.Services;

public interface IEesztPrescriptionService
{
    /// <summary>
    /// ValidationResult here comes from FluentValidation.Results, unlike the DataAnnotations type
    /// that IFinanceReportService returns.
    /// </summary>
    Task<ValidationResult> EesztValidate(int prescriptionId, string organizationNickname, Operation operation, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// pageNumber and onlyOpen are nullable, default to null and come before the callbacks, so
    /// callbacks passed by position must follow them.
    /// </summary>
    Task<List<EesztPrescriptionHeader>> EesztPrescriptionList(int patientId, DateTime startDate, DateTime endDate, string organizationNickname, int? pageNumber = null, bool? onlyOpen = null, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<EesztPrescription> EesztGetPrescription(string eesztId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// Import returns an MdPrescription, while ImportDispense on the next line returns only a
    /// GetEesztStatus.
    /// </summary>
    Task<MdPrescription> EesztPrescriptionImport(string eesztId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<GetEesztStatus> EesztPrescriptionImportDispense(string eesztId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<GetEesztStatus> EesztPrescriptionAdd(int prescriptionId, string organizationNickname, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    Task<GetEesztStatus> EesztPrescriptionDelete(int prescriptionId, string organizationNickname, string deleteDescription, BackendResultDelegate onSuccess = null, BackendResultDelegate onLogicError = null, BackendResultDelegate onSyntaxError = null, BackendResultDelegate onUnspecifiedError = null);
    /// <summary>
    /// Takes no arguments and no callbacks, unlike every other member here.
    /// </summary>
    Task<bool> EeesztTokenIsValid();
}
