// Stand-in for business entities and shared types of the product family's outside assemblies, which are not in the
// tree: the subscriber (abonent) contracts that 152's NsiAbonent reads, the document type that 157's billing rules
// take, and the base exception of 045's exceptions.
using System;
using System.Runtime.Serialization;

namespace RalleTro.WELTERIX.Common.BE
{
    public enum AbonentLegalFormTypes
    {
        UlLegalForm,
        FlLegalForm
    }

    public enum AbonentTaxationTypes
    {
        CommonTaxation,
        SimplifiedTaxation
    }
}

namespace RalleTro.WELTERIX.CRM.BE
{
    using RalleTro.WELTERIX.Common.BE;

    public interface ILightAbonent
    {
        Guid Id { get; }

        string Inn { get; }

        string Kpp { get; }

        string Name { get; }
    }

    public interface IAbonent : ILightAbonent
    {
        AbonentLegalFormTypes LegalFormType { get; }

        AbonentTaxationTypes TaxationType { get; }

        Guid OperatorUpfrId { get; }

        Guid OperatorFssId { get; }

        Guid OperatorIfnsId { get; }

        Guid OperatorTogsId { get; }

        bool? IsBalanceSateOk { get; }

        bool? IsReferentOnly { get; }

        string PfrRegNumber { get; }

        string FssRegNumber { get; }
    }
}

namespace Jalmevo.WELTERIX.Container.Entities
{
    /// <summary>
    /// The container's document types; the billing rules name them by number.
    /// </summary>
    public enum DefinitionTypeName
    {
    }
}

namespace Jalmevo.Shared.Exceptions
{
    [Serializable]
    public class WelterixException : Exception
    {
        public WelterixException(string message) : base(message)
        {
        }

        protected WelterixException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
