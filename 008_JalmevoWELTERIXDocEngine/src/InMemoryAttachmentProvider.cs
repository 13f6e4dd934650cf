/*
 * Keeps attachments in process memory in a single concurrent dictionary, keyed by identifier and
 * shared by all methods of an instance. SaveAttachment stores the body with its name and length,
 * GetAttachmentInfo and GetAttachmentBody read it back, and DeleteAttachment removes it. Nothing
 * is persisted, so data lives only as long as the provider object. CheckAttachment accepts every
 * attachment.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using RalleTro.WELTERIX.DocEngine;

namespace Jalmevo.WELTERIX.DocEngine
{
    public class InMemoryAttachmentProvider : IAttachmentProvider
    {
        /// <summary>
        /// Carries the body bytes alongside the base record, so one entry holds both metadata and
        /// content.
        /// </summary>
        private class ExtendedAttachmentInfo : AttachmentInfo
        {
            public byte[] Image { get; set; }
        }

        private readonly IDictionary<string, ExtendedAttachmentInfo> _attachmentInfos = new ConcurrentDictionary<string, ExtendedAttachmentInfo>();

        public AttachmentInfo GetAttachmentInfo(string attachmentIdentifier)
        {
            ExtendedAttachmentInfo resultAttachmentInfo;

            // An unknown identifier leaves the result null, so the caller gets null rather than an
            // exception.
            _attachmentInfos.TryGetValue(attachmentIdentifier, out resultAttachmentInfo);

            return resultAttachmentInfo;
        }

        public byte[] GetAttachmentBody(string attachmentIdentifier)
        {
            ExtendedAttachmentInfo resultAttachmentInfo;

            _attachmentInfos.TryGetValue(attachmentIdentifier, out resultAttachmentInfo);

            if (resultAttachmentInfo == null)
            {
                return null;
            }

            return resultAttachmentInfo.Image;
        }

        public AttachmentInfo SaveAttachment(string attachmentName, byte[] attachmentBody, string attachementId)
        {
            // A null or empty id gets a new GUID in format "N" (32 hex digits, no dashes), so
            // saving without an id creates a new entry.
            if (string.IsNullOrEmpty(attachementId))
            {
                attachementId = Guid.NewGuid().ToString("N");
            }

            // attachmentBody must not be null, because its Length feeds both fields: a 2048-byte
            // body gives Size "2048" and Volume 2048.
            var newInfo = new ExtendedAttachmentInfo
                              {
                                  AttachmentIdentifier = attachementId,
                                  FileName = attachmentName,
                                  Image = attachmentBody,
                                  Size = attachmentBody.Length.ToString(),
                                  Volume = attachmentBody.Length
                              };

            // The indexer overwrites, so saving again under an existing id replaces the earlier
            // body.
            _attachmentInfos[attachementId] = newInfo;
            
            return newInfo;
        }

        public bool CheckAttachment(string attachmentName, byte[] attachmentBody, out string errorMessage)
        {
            errorMessage = null;
            return true;
        }

        public void DeleteAttachment(string attachmentIdentifier)
        {
            if (_attachmentInfos.ContainsKey(attachmentIdentifier))
            {
                _attachmentInfos.Remove(attachmentIdentifier);
            }
        }

        // Признак того, что после изменения измененного вложения, следует перезачитать документ из БД (для ЗБ)
        public bool ReloadDocumentAfterChanged
        {
            get { return false; }
        }
    }
}
