/*
 * Reports a power of attorney missing from the database and keeps the requested id as a string in
 * Id, so handlers can read it without parsing the message.
 */
using Common.Interfaces.Exceptions;
using System;

namespace PoA.Common.BaseTypes.Exceptions
{
    public class PoANotFoundException : WebModuleSystemException
    {
        public string Id { get; set; }

        public PoANotFoundException(string id) :
            base($"Доверенность с id [{id}] не найдена в базе данных!") => Id = id;

        /// <summary>
        /// Guid overload stores the id as Guid.ToString(), the hyphenated form.
        /// </summary>
        public PoANotFoundException(Guid id) :
            base($"Доверенность с id [{id}] не найдена в базе данных!") => Id = id.ToString();


        /// <summary>
        /// Message comes from the caller, so Id is set separately here.
        /// </summary>
        public PoANotFoundException(string message, Exception innerException, string id) : base(message, innerException)
        {
            Id = id;
        }
    }
}
