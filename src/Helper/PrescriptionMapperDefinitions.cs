/*
 * An AutoMapper profile that registers maps in both directions between MDP service DTOs and the
 * domain models. Response DTOs become models, mostly by matching property names. Models become
 * request DTOs, where nested code/name objects are reduced to their Id. A few model-to-model maps
 * seed dispense and finance data from prescription data. All maps are declared in the constructor,
 * and AutoMapper reads them when a configuration is built from this profile.
 */
using AutoMapper;
using Velranex.Prescription.Dtos.Mdp.Common;
using Velranex.Prescription.Dtos.Mdp.Request;
using Velranex.Prescription.Dtos.Mdp.Response;
using Velranex.Prescription.Dtos.Neak;
using Velranex.Prescription.Dtos.Request;
using Velranex.Prescription.Models.Mdp;
using Velranex.Prescription.Models.Mdp.Eeszt;
using Velranex.Prescription.Models.MdpFinance;
using Velranex.Prescription.Models.MdpFinanceReport;
using Velranex.Prescription.Models.MdpFinanceReportNeak;
using Velranex.Core.Dtos.Eeszt;
using System.ComponentModel.DataAnnotations;

namespace Velranex.Prescription.Implementations.Helper
{
	public class PrescriptionMapperDefinitions : Profile
	{
		public PrescriptionMapperDefinitions()
		{
			// These maps have no member setup, so AutoMapper fills each destination property from
			// the source property with the same name and uses the other maps registered here for
			// nested types.
			this.CreateMap<CodeNamePairDto, CodeNamePair>();
			this.CreateMap<AddressResponse, Address>();
			this.CreateMap<CountersignDto, CounterSign>();
			this.CreateMap<DispenseDataResponse, DispenseData>();
			this.CreateMap<DispenseProductResponse, DispenseProduct>();
			this.CreateMap<DoctorResponse, Doctor>();
			this.CreateMap<FinanceDataResponse, FinanceData>();
			this.CreateMap<FinancialInfoDto, FinancialInfo>();
			this.CreateMap<PatientResponse, Patient>();
			this.CreateMap<PreliminaryApprovalDto, PreliminaryApproval>();
			this.CreateMap<PreliminaryCountersignDto, PreliminaryCountersign>();
			this.CreateMap<MdpDataResponse, PrescriptionData>();
			this.CreateMap<MdpProductResponse, PrescriptionProduct>();
			this.CreateMap<ProductAmountDto, ProductAmount>();
			this.CreateMap<ProductUsageResponse, ProductUsage>();
			this.CreateMap<SpecialistRecommendationDto, SpecialistRecommendation>();
			this.CreateMap<StatementDto, Statement>();
			this.CreateMap<SubmitterResponse, Submitter>();
			this.CreateMap<MdpBarcodeResponse, MdpBarcode>();
			this.CreateMap<SubsidizationResponse, Subsidization>();
			this.CreateMap<EesztPrescriptionHeaderResponse, EesztPrescriptionHeader>();
			this.CreateMap<EesztUserResponse, EesztUser>();
			this.CreateMap<EesztPrescriptionResponse, EesztPrescription>();
			this.CreateMap<ProductDataResponse, ProductData>();
			this.CreateMap<GetEesztStatusDto, GetEesztStatus>();
			this.CreateMap<GetEesztStatusMessageDto, GetEesztStatusMessage>();
			this.CreateMap<InvalidProductForFinanceReportResponse, InvalidProductForFinanceReport>();
			this.CreateMap<InvalidPrescriptionForFinanceReportResponse, InvalidPrescriptionForFinanceReport>();
			this.CreateMap<FinancedProductIdsResponse, FinancedProductIds>();
			this.CreateMap<FinanceReportHeaderResponse, FinanceReportHeader>();
			this.CreateMap<FinanceReportResponse, FinanceReport>();
			this.CreateMap<FinanceReportPrescriptionResponse, FinanceReportPrescription>();
			this.CreateMap<FinanceReportProductResponse, FinanceReportProduct>();
			this.CreateMap<SubmittedReportResponse, SubmittedReport>();
			this.CreateMap<FinancedProductsResponse, FinancedProducts>();

			// The list view lifts NeakId, EesztId and Patient out of the nested PrescriptionData
			// onto the top level. Products is read from PrescriptionProducts because the names
			// differ.
			this.CreateMap<MdpResponse, MdPrescriptionList>()
				.ForMember(dst => dst.NeakId, opt => { opt.MapFrom((src, dest) => src.PrescriptionData.NeakId); })
				.ForMember(dst => dst.EesztId, opt => { opt.MapFrom((src, dest) => src.PrescriptionData.EesztId); })
				.ForMember(dst => dst.Patient, opt => { opt.MapFrom((src, dest) => src.PrescriptionData.Patient); })
				.ForMember(dst => dst.Products, opt => { opt.MapFrom((src, dest) => src.PrescriptionProducts); })
				.ForMember(dst => dst.DispensedProducts, opt => { opt.MapFrom((src, dest) => src.DispensedProducts); });

			// The full prescription view has no member setup and relies on name matching alone.
			this.CreateMap<MdpResponse, MdPrescription>();

			// The converter returns the source converted to ValidationResult instead of creating a
			// new destination and copying members by name.
			this.CreateMap<ValidateReportResponse, ValidationResult>()
				.ConvertUsing(x => x);

			// Request (from MDP Models to Dtos)
			this.CreateMap<CodeNamePair, CodeNamePairDto>();
			// From here on, models become request DTOs. A nested lookup object is sent as its Id
			// only, and ?. turns a missing Country into a null CountryId rather than an exception.
			this.CreateMap<Address, AddressRequest>()
				.ForMember(dst => dst.CountryId,
						   opt => { opt.MapFrom((source, dest) => source.Country?.Id); });

			this.CreateMap<CounterSign, CountersignDto>();
			this.CreateMap<DispenseDetails, DispenseDetailsRequest>();
			this.CreateMap<Dispense, DispenseRequest>();
			// Ttt is sent as MedicalDeviceId. Each of the three lookups gives a null Id when its
			// object is absent.
			this.CreateMap<DispenseProduct, DispenseProductRequest>()
				.ForMember(dst => dst.DispenseTitleId,
						   opt => { opt.MapFrom((source, dest) => source.DispenseTitle?.Id); })
				.ForMember(dst => dst.MedicalDeviceId,
						   opt => { opt.MapFrom((source, dest) => source.Ttt?.Id); })
				.ForMember(dst => dst.SubsidizationCategoryId,
						   opt => { opt.MapFrom((source, dest) => source.SubsidizationCategory?.Id); });

			// Only the category lookup needs flattening; the other doctor fields match by name.
			this.CreateMap<Doctor, MdpDoctorRequest>()
				.ForMember(dst => dst.PrescriptionCategoryId,
						   opt => { opt.MapFrom((source, dest) => source.PrescriptionCategory?.Id); });

			// DispenseProduct has two request maps: the one above for dispensing and the one below
			// for finance. The destination type passed to Map decides which one runs.
			this.CreateMap<FinanceData, FinanceRequest>();
			// DispenseProductEntryId comes from the base EntityBase.EntryId.
			this.CreateMap<DispenseProduct, FinanceProductRequest>()
				.ForMember(dst => dst.NeakFinancialCodeId,
						   opt => { opt.MapFrom((source, dest) => source.NeakFinancialCode?.Id); })
				.ForMember(dst => dst.NeakLegalTypeId,
						   opt => { opt.MapFrom((source, dest) => source.NeakLegalType?.Id); })
				.ForMember(dst => dst.NeakMagistralFeeClassId,
						   opt => { opt.MapFrom((source, dest) => source.NeakMagistralFeeClass?.Id); })
				.ForMember(dst => dst.DispenseProductEntryId,
						   opt => { opt.MapFrom((source, dest) => source.EntryId); });

			this.CreateMap<FinancialInfo, FinancialInfoDto>();
			// PrescribingDoctor and CounterSign are renamed onto the request's Doctor and
			// Countersign. PrescriptionType and ProductType are read without ?., so the map
			// expects both to be set. A missing Bno only leaves BnoId null.
			this.CreateMap<PrescriptionData, MdpRequest>()
				.ForMember(dst => dst.Doctor,
						   opt => { opt.MapFrom((source, dest) => source.PrescribingDoctor); })
				.ForMember(dst => dst.Countersign,
						   opt => { opt.MapFrom((source, dest) => source.CounterSign); })
				.ForMember(dst => dst.PrescriptionTypeId,
						   opt => { opt.MapFrom((source, dest) => source.PrescriptionType.Id); })
				.ForMember(dst => dst.BnoId,
						   opt => { opt.MapFrom((source, dest) => source.Bno?.Id); })
				.ForMember(dst => dst.ProductTypeId,
						   opt => { opt.MapFrom((source, dest) => source.ProductType.Id); });
			// Each of the three patient lookups becomes its Id, or null when the lookup is not
			// set.
			this.CreateMap<Patient, PatientRequest>()
				.ForMember(dst => dst.PatientIdentifierTypeId,
						   opt => { opt.MapFrom((source, dest) => source.PatientIdentifierType?.Id); })
				.ForMember(dst => dst.NationalityId,
						   opt => { opt.MapFrom((source, dest) => source.Nationality?.Id); })
				.ForMember(dst => dst.GenderId,
						   opt => { opt.MapFrom((source, dest) => source.Gender?.Id); });
			this.CreateMap<PreliminaryApproval, PreliminaryApprovalDto>();
			this.CreateMap<PreliminaryCountersign, PreliminaryCountersignDto>();
			// As in the dispense map, Ttt is sent as MedicalDeviceId. Title and ISO lookups become
			// nullable Ids.
			this.CreateMap<PrescriptionProduct, MdpProductRequest>()
				.ForMember(dst => dst.PrescriptionTitleId,
						   opt => { opt.MapFrom((source, dest) => source.PrescriptionTitle?.Id); })
				.ForMember(dst => dst.IsoId,
						   opt => { opt.MapFrom((source, dest) => source.Iso?.Id); })
				.ForMember(dst => dst.MedicalDeviceId,
						   opt => { opt.MapFrom((source, dest) => source.Ttt?.Id); });
			this.CreateMap<ProductAmount, ProductAmountDto>();
			// Type is read without ?., so a usage entry is expected to carry its type.
			this.CreateMap<ProductUsage, ProductUsageRequest>()
				.ForMember(dst => dst.TypeId,
						   opt => { opt.MapFrom((source, dest) => source.Type.Id); });

			this.CreateMap<SpecialistRecommendation, SpecialistRecommendationDto>();
			this.CreateMap<Statement, StatementDto>();

			// Reporting

			this.CreateMap<GeneratePrescriptionReport, GeneratePrescriptionReportRequest>();
			// Report models map to their request DTOs by name alone.
			this.CreateMap<FinancedProductIds, MdpReportProductRequest>();
			this.CreateMap<FinanceReportPrescription, FinanceReportPrescriptionRequest>();
			this.CreateMap<FinanceReportHeader, FinanceReportHeaderRequest>();
			this.CreateMap<SubmitReportToNeak, SubmitReportToNeakRequest>();
			this.CreateMap<ValidateSubmittedReport, ValidateSubmittedReportRequest>();
			// All six lookups are read without ?., so each nested object must be present for a
			// report product to map.
			this.CreateMap<FinanceReportProduct, FinanceReportProductRequest>()
				.ForMember(dst => dst.DispensedTttId,
						   opt => { opt.MapFrom((source, dest) => source.DispensedTtt.Id); })
				.ForMember(dst => dst.PrescribedTttId,
						   opt => { opt.MapFrom((source, dest) => source.PrescribedTtt.Id); })
				.ForMember(dst => dst.FinancialCodeId,
						   opt => { opt.MapFrom((source, dest) => source.FinancialCode.Id); })
				.ForMember(dst => dst.LegalTypeId,
						   opt => { opt.MapFrom((source, dest) => source.LegalType.Id); })
				.ForMember(dst => dst.MagistralFeeClassId,
						   opt => { opt.MapFrom((source, dest) => source.MagistralFeeClass.Id); })
				.ForMember(dst => dst.SubsidizationCategoryId,
						   opt => { opt.MapFrom((source, dest) => source.SubsidizationCategory.Id); });

			// An EESZT prescription is copied straight into the prescription model by matching
			// names.
			this.CreateMap<EesztPrescription, PrescriptionData>();

			// A prescribed product becomes the starting point of a dispensed product. The
			// prescription product's own EntryId is kept as PrescriptionProductEntryId, which
			// links the two records. The prescription title becomes the dispense title.
			this.CreateMap<PrescriptionProduct, DispenseProduct>()
				.ForMember(dst => dst.PrescriptionProductEntryId,
						   opt => { opt.MapFrom((source, dest) => source.EntryId); })
				.ForMember(dst => dst.DispenseTitle,
						   opt => { opt.MapFrom((source, dest) => source.PrescriptionTitle); });

			// The doctor stamp number falls back to EnkkId when StampNumber is null. For example,
			// StampNumber null and EnkkId set gives EnkkId. With no prescribing doctor, both this
			// field and the organization code are null.
			this.CreateMap<PrescriptionData, FinanceData>()
				.ForMember(dst => dst.DoctorStampNumber,
						   opt => { opt.MapFrom((src, dest) => src.PrescribingDoctor?.StampNumber ?? src.PrescribingDoctor?.EnkkId); })
				.ForMember(dst => dst.DoctorPraxisOrganizationCode,
						   opt => { opt.MapFrom((src, dest) => src.PrescribingDoctor?.OrganizationUnitNnkId); });

			// Patient birth date and identifier come from the dispense's patient. The identifier
			// value is written to PatientSsn, and both fields are null when Patient is absent.
			this.CreateMap<DispenseData, FinanceData>()
				.ForMember(dst => dst.PatientBirthDate,
						   opt => { opt.MapFrom((src, dest) => src.Patient?.BirthDate); })
				.ForMember(dst => dst.PatientSsn,
						   opt => { opt.MapFrom((src, dest) => src.Patient?.PatientIdentifierValue); });
		}
	}
}
