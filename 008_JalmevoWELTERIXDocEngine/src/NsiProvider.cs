/*
 * Answers reference-data, address, package and docflow queries with fixed values: every string
 * method returns an empty string, both GetNsiData overloads return a new empty DataTable, the two
 * boolean checks return false, GetRepresentationForAssociatedDocument returns null, and
 * GetDocflowStatus returns -1. No argument is read, so results never depend on input. Only
 * GetCustomDataValue and GetSettingsParameterValue are virtual, so a subclass can replace just
 * those two while keeping the rest.
 */
using System;
using System.Data;
using RalleTro.WELTERIX.DocEngine;

namespace Jalmevo.WELTERIX.DocEngine
{
	/// <summary>
	/// Предоставляет данные из системного справочника для правил актуализации реквизитов.
	/// </summary>
	public class NsiProvider : INsiProvider
	{
		// === Методы, используемые в правилах актуализации реквизитов. ===

		public DataTable GetNsiData(string classifierSymbolicId, string filter)
		{
			// Each call builds a fresh table with no columns and no rows, so a caller that adds to
			// it affects no other call.
			return new DataTable();
		}

		public DataTable GetNsiData(string classifierSymbolicId)
		{
			return new DataTable();
		}

		/// <summary>
		/// Empty for any lookup column and value, so a rule cannot tell a missing match from a
		/// matching empty value.
		/// </summary>
		public string GetNsiDataValue(string classifierSymbolicId, string valueColumnId, string resultColumnId, string value)
		{
			return string.Empty;
		}

		/// <summary>
		/// Any number of parameters, including none, gives the same empty result.
		/// </summary>
		public virtual string GetCustomDataValue(string requestId, params string[] parameters)
		{
			// === Получить на основе requestId и параметров parameters пользовательские данные и вернуть в виде строки. ===
			return string.Empty;
		}

		public virtual string GetSettingsParameterValue(string parameterId)
		{
			return string.Empty;
		}

		// === Методы, используемые в модификаторах расчета реквизитов. ===

		public string GetSpecifiedPartOfAddress(string address, string fieldName, bool getPrefix)
		{
			return string.Empty;
		}

		public string GetSpecifiedPartOfMunicipalAddress(string address, string fieldName, string subFieldName)
		{
			return string.Empty;
		}

		public string GetAddressCode(string address)
		{
			return string.Empty;
		}

		public string GetAddressFiasCode(string address)
		{
			return string.Empty;
		}

		public string BuildAddressInNineCommasFormat(string index, string region, string district, string city, 
			string town, string street, string house, string corp, string flat)
		{
			return string.Empty;
		}

		/// <summary>
		/// Both overloads return an empty string; includePostalCode has no effect on the result.
		/// </summary>
		public string ConvertNineCommasAddressToUnformalText(string address)
		{
			return string.Empty;
		}

		public string ConvertNineCommasAddressToUnformalText(string address, bool includePostalCode)
		{
			return string.Empty;
		}

		public string ConvertKladrToFias(string kladrCode)
		{
			return string.Empty;
		}

		/// <summary>
		/// Every address, even one with exactly nine commas, is reported as not being in
		/// nine-commas format.
		/// </summary>
		public bool IsAddressInNineCommasFormat(string address)
		{
			return false;
		}

		/// <summary>
		/// abonentId defaults to null, so callers may omit it; the result is empty either way.
		/// </summary>
		public string GetAbonentContextProperty(string propertyName, Guid? abonentId = null)
		{
			return string.Empty;
		}
		
		/// <summary>
		/// Returns null, not an empty representation, so a caller has to check for null before
		/// using the result.
		/// </summary>
		public XmlRepresentation GetRepresentationForAssociatedDocument(Guid currentDocumentId, string targetPackageTransaction)
		{
			// === Получить исходное представление связанного документа с транзакцией targetPackageTransaction для текущего пакета `currentDocumentId`. ===
			return null;
		}
		
		/// <summary>
		/// Matches GetRepresentationForAssociatedDocument, which returns null for the same package
		/// and transaction.
		/// </summary>
		public bool IsAssociatedDocumentExists(Guid currentDocumentId, string targetPackageTransaction)
		{
			// === Выполнить проверку наличия в текущем пакете `currentDocumentId` связанного документа с транзакцией targetPackageTransaction. ===
			return false;
		}

		public string GetMainPackageDocumentNameByKnd(Guid currentDocumentId, string knd)
		{
			return string.Empty;
		}

		public string GetSignatureContainerFileName(Guid currentPackageId)
		{
			return string.Empty;
		}

		public string GetDocflowIdByMainPackageFileName(Guid abonentId, string value)
		{
			return string.Empty;
		}

		public string GetDocumentTypeByName(string typeName)
		{
			return string.Empty;
		}

		public string GetContainerTypeName(string typeName)
		{
			return string.Empty;
		}

		public string GetSignerSettingByParamName(string signerParam)
		{
			return string.Empty;
		}

		public string GetAddressInReadableForm(string address)
		{
			return string.Empty;
		}

		public string GetPropertyValueOfPackageSignature(Guid currentDocumentId, string transactionCode, string propertyName)
		{
			return string.Empty;
		}

		public string GetDocflowStatusText(Guid documentId)
		{
			return string.Empty;
		}

		/// <summary>
		/// -1 is returned for every document id, while GetDocflowStatusText gives an empty string
		/// for it.
		/// </summary>
		public int GetDocflowStatus(Guid documentId)
		{
			return -1;
		}

		/// <summary>
		/// None of the twenty-three address parts is read; the result is empty even when all of
		/// them are filled.
		/// </summary>
		public string BuildMunicipalAddressInNineCommasFormat(string index, string regionCode, string municipalAreaFullName,
			string municipalAreaCode, string sattlementFullName, string sattlementCode, string placeName, string placePRefix,
			string planName, string planPrefix, string streetName, string streetPrefix, string steadNum, string firstHouseNum,
			string firstHouseType, string secondHouseNum, string secondHouseType, string thirdHouseNum, string thirdHouseType,
			string flatNum, string flatType, string roomNum, string roomType)
		{
			return String.Empty;
		}

		public string ConvertToNineCommaFormat(string fiasId, string postcode, string firstHouseNum, string firstHouseType,
			string secondHouseNum, string secondHouseType, string thirdHouseNum, string thirdHouseType, string flatNum, string flatType)
		{
			return String.Empty;
		}

		public string GetAdditionalParameterFromCardByDocflowId(Guid docflowId, string paramName)
		{
			return String.Empty;
		}
	}
}
