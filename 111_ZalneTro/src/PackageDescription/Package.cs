/*
 * Holds the in-memory description of a package: document flow id and type, transaction type,
 * crypto provider and five participants. Every participant and the crypto provider info start as
 * new empty objects, so a fresh Package has no null subjects until a setter replaces them.
 */
using System;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.PackageDescription
{
    internal class Package : IPackage
    {
        public string DocFlowId { get; set; }

        public ISubject Sender { get; set; } = new Subject();

        public ISubject Receiver { get; set; } = new Subject();

        public ISubject SystemSender { get; set; } = new Subject();

        public ISubject SystemReceiver { get; set; } = new Subject();

        public ISubject SpecialOperator { get; set; } = new Subject();

        public DocFlowType DocFlowType { get; set; }

        public TransactionType TransactionType { get; set; }

        public ICryptoProviderInfo CryptoProvider { get; set; } = new CryptoProviderInfo();
    }

    public class Subject : ISubject, System.IEquatable<Subject>
    {
        public string Type { get; set; }

        public string Id { get; set; }

        public bool Equals(Subject other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Two subjects are equal when both Type and Id match by string equality. Two subjects
            // with null Type and null Id are therefore equal.
            return Type == other.Type && Id == other.Id;
        }

        public override int GetHashCode()
        {
            // The hash is built from the same two fields as Equals, so equal subjects hash the
            // same.
            return System.HashCode.Combine(Type, Id);
        }
    }
}
