/*
 * Declares the only transaction type of the error package handling flow. It is both the first
 * transaction and Finished, requires the ErrorDescription document, and checks that document's
 * signature with the DetachedPkcs7 sign type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Departments.FSS.DocFlow.ErrorPackageHandling
{
	/// <summary>
	/// The base type is written out in full because the plain name TransactionType would resolve to
	/// this class itself.
	/// </summary>
	public sealed class TransactionType : Abstractions.Abstract.TransactionType
	{
		/// <summary>
		/// The check map is wrapped in a ReadOnlyDictionary, so entries cannot be added or replaced
		/// through the wrapper. No sign map is set, so this transaction only checks signatures.
		/// </summary>
		public static readonly TransactionType ErrorNotification =
			new TransactionType(
					"уведомлениеОбОшибке",
					1
				)
			{
                IsFirstTransaction = true,
                Finished = true,
                RequiredDocs =
					new RequiredDocs(
							DocumentType.ErrorDescription
						),
				UserReadableDescription = "Уведомление об ошибке",
				CheckSignDocumentsStrategy = 
					new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>
					(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>
						{
							{
								DocumentType.ErrorDescription,
								new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
								(
									SignType.DetachedPkcs7
								)
							}
						}
					)
			};
		
		private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.ErrorPackageHandling, code)) { }
	}
}
