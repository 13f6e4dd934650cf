// Stand-in for the provider manifest of the EF6 Firebird provider (package EntityFramework.Firebird), which is not
// served: the Firebird store types that the mapped entities use (integers, strings, binary, timestamp, boolean).
using System;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Xml;

namespace EntityFramework.Firebird
{
    internal sealed class FbProviderManifest : DbXmlEnabledProviderManifest
    {
        public const string Token = "3";

        private const int MaxVarcharLength = 8191;

        private const string Xml = @"<ProviderManifest Namespace=""Firebird"" xmlns=""http://schemas.microsoft.com/ado/2006/04/edm/providermanifest"">
  <Types>
    <Type Name=""smallint"" PrimitiveTypeKind=""Int16"" />
    <Type Name=""integer"" PrimitiveTypeKind=""Int32"" />
    <Type Name=""bigint"" PrimitiveTypeKind=""Int64"" />
    <Type Name=""boolean"" PrimitiveTypeKind=""Boolean"" />
    <Type Name=""timestamp"" PrimitiveTypeKind=""DateTime"">
      <FacetDescriptions>
        <Precision DefaultValue=""4"" Constant=""true"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""varchar"" PrimitiveTypeKind=""String"">
      <FacetDescriptions>
        <MaxLength Minimum=""1"" Maximum=""8191"" DefaultValue=""8191"" Constant=""false"" />
        <Unicode DefaultValue=""true"" Constant=""true"" />
        <FixedLength DefaultValue=""false"" Constant=""true"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""blob"" PrimitiveTypeKind=""Binary"">
      <FacetDescriptions>
        <MaxLength DefaultValue=""2147483647"" Constant=""true"" />
        <FixedLength DefaultValue=""false"" Constant=""true"" />
      </FacetDescriptions>
    </Type>
  </Types>
</ProviderManifest>";

        public FbProviderManifest() : base(XmlReader.Create(new StringReader(Xml)))
        {
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var kind = ((PrimitiveType)storeType.EdmType).PrimitiveTypeKind;
            var edmType = PrimitiveType.GetEdmPrimitiveType(kind);
            switch (kind)
            {
                case PrimitiveTypeKind.String:
                    return TypeUsage.CreateStringTypeUsage(edmType, true, false);
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(edmType, false);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edmType);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            switch (kind)
            {
                case PrimitiveTypeKind.Int16: return Store("smallint");
                case PrimitiveTypeKind.Int32: return Store("integer");
                case PrimitiveTypeKind.Int64: return Store("bigint");
                case PrimitiveTypeKind.Boolean: return Store("boolean");
                case PrimitiveTypeKind.DateTime: return Store("timestamp");
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["blob"], false);
                case PrimitiveTypeKind.String:
                    var length = edmType.Facets.TryGetValue("MaxLength", false, out var facet) && !facet.IsUnbounded && facet.Value != null
                        ? Math.Min((int)facet.Value, MaxVarcharLength)
                        : MaxVarcharLength;
                    return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["varchar"], true, false, length);
                default:
                    // Kinds not listed above, such as Decimal, Double or Guid, throw here, whereas
                    // the real Firebird provider gives each of them a store type.
                    throw new NotSupportedException($"The Firebird stand-in provider has no store type for [{kind}]");
            }
        }

        /// <summary>
        /// Every request for store schema or mapping information throws in this stub, whereas the
        /// real provider returns its schema definitions as XML.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new NotSupportedException($"The Firebird stand-in provider has no [{informationType}]");
        }

        private TypeUsage Store(string name) => TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType[name]);
    }
}
