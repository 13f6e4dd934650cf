using RalleTro.WELTERIX.DocEngine;

namespace Jalmevo.WELTERIX.DocEngine
{
	/// <summary>
	/// Предоставление реквизитов вложений для правил актуализации реквизитов.
	/// </summary>
	public class AttachmentProvider : IAttachmentProvider
	{
		/// <summary>
		/// Stub that returns null for every lookup, so callers must treat every attachment as
		/// missing.
		/// </summary>
		public AttachmentInfo GetAttachmentInfo(string attachmentIdentifier)
		{
			return null;
		}

		public byte[] GetAttachmentBody(string attachmentIdentifier)
		{
			return null;
		}

		public AttachmentInfo SaveAttachment(string attachmentName, byte[] attachmentBody, string attachementId)
		{
			return null;
		}

		public void DeleteAttachment(string attachmentIdentifier)
		{
		}

		/// <summary>
		/// Accepts any name and body, leaving errorMessage null.
		/// </summary>
		public bool CheckAttachment(string attachmentName, byte[] attachmentBody, out string errorMessage)
		{
			errorMessage = null;

			return true;
		}

		// Признак того, что после изменения измененного вложения, следует перезачитать документ из БД (для ЗБ)
		public bool ReloadDocumentAfterChanged
		{
			get { return false; }
		}
	}
}
