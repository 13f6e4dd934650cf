/*
 * Reference to stored content: an internal document id, the file extension and the original file
 * name, as Doc and other messages point to it.
 */
using System;
using Common.Interfaces.Enums;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using Common.Interfaces.Support;

namespace MessageBroker.Messages.Dto.PackageDesc.DocDesc
{
    public class Content : IContent
    {
        public Guid InternalDocId { get; set; }
        public string FileExtention { get; set; }
        public string OriginalFileName { get; set; }
    }
}
