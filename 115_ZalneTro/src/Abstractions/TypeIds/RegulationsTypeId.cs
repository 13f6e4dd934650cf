/*
 * Generic identifier made of a parent identifier (BaseType) and an integer Code. Ordering and
 * equality look at the parent first and the code second, and the hash combines both.
 */
using System;
using System.Collections.Generic;

namespace ZalneTro.Abstractions.TypeIds
{
    public class RegulationsTypeId<TBaseRegulationsTypeId> : IComparable<RegulationsTypeId<TBaseRegulationsTypeId>>, IEquatable<RegulationsTypeId<TBaseRegulationsTypeId>> where TBaseRegulationsTypeId:IComparable<TBaseRegulationsTypeId>, IEquatable<TBaseRegulationsTypeId>
    {
        public TBaseRegulationsTypeId BaseType { get; set; }
        
        public int Code { get; set; }
        
        public RegulationsTypeId(TBaseRegulationsTypeId baseType, int code)
        {
            BaseType = baseType;
            Code = code;
        }
        
        public int CompareTo(RegulationsTypeId<TBaseRegulationsTypeId> obj)
        {
            // The argument is compared against this instance, which reverses the usual order. With
            // equal bases, this.Code 5 and obj.Code 3 give 3.CompareTo(5) = -1, so the larger code
            // sorts first.
            var baseTypeCompare = obj.BaseType.CompareTo(BaseType);
            return baseTypeCompare != 0 ? baseTypeCompare : obj.Code.CompareTo(Code);
        }

        public bool Equals(RegulationsTypeId<TBaseRegulationsTypeId> other)
        {
            return other.BaseType.Equals(BaseType) && other.Code.Equals(Code);
        }

        public override int GetHashCode()
        {
            // The hash is the base's hash times 31 plus Code, wrapping on overflow. For example, a
            // base hash of 2 and a code of 7 give 69.
            return unchecked(EqualityComparer<TBaseRegulationsTypeId>.Default.GetHashCode(BaseType) * 31 + Code);
        }
    }
}
