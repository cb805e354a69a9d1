// Stand-in for EntityFramework6.Npgsql (not served): the provider manifest, i.e. the PostgreSQL
// store types EF maps the entities' properties to and back: int2/int4/int8, float8, numeric, bool,
// text/varchar, date, timestamp, timestamptz (DateTimeOffset), interval (TimeSpan), and bytea, which
// EF's own migration-history check maps its model column to.
using System;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Xml;

namespace Npgsql
{
    internal sealed class NpgsqlProviderManifest : DbXmlEnabledProviderManifest
    {
        private const string Xml =
@"<?xml version=""1.0"" encoding=""utf-8""?>
<ProviderManifest Namespace=""Npgsql"" xmlns=""http://schemas.microsoft.com/ado/2006/04/edm/providermanifest"">
  <Types>
    <Type Name=""int2"" PrimitiveTypeKind=""Int16"" />
    <Type Name=""int4"" PrimitiveTypeKind=""Int32"" />
    <Type Name=""int8"" PrimitiveTypeKind=""Int64"" />
    <Type Name=""float8"" PrimitiveTypeKind=""Double"" />
    <Type Name=""numeric"" PrimitiveTypeKind=""Decimal"">
      <FacetDescriptions>
        <Precision Minimum=""1"" Maximum=""1000"" DefaultValue=""19"" Constant=""false"" />
        <Scale Minimum=""0"" Maximum=""1000"" DefaultValue=""2"" Constant=""false"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""bool"" PrimitiveTypeKind=""Boolean"" />
    <Type Name=""text"" PrimitiveTypeKind=""String"">
      <FacetDescriptions>
        <MaxLength DefaultValue=""1073741823"" Constant=""true"" />
        <Unicode DefaultValue=""true"" Constant=""true"" />
        <FixedLength DefaultValue=""false"" Constant=""true"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""varchar"" PrimitiveTypeKind=""String"">
      <FacetDescriptions>
        <MaxLength Minimum=""1"" Maximum=""10485760"" DefaultValue=""10485760"" Constant=""false"" />
        <Unicode DefaultValue=""true"" Constant=""true"" />
        <FixedLength DefaultValue=""false"" Constant=""true"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""date"" PrimitiveTypeKind=""DateTime"">
      <FacetDescriptions>
        <Precision DefaultValue=""0"" Constant=""true"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""timestamp"" PrimitiveTypeKind=""DateTime"">
      <FacetDescriptions>
        <Precision Minimum=""0"" Maximum=""6"" DefaultValue=""6"" Constant=""false"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""timestamptz"" PrimitiveTypeKind=""DateTimeOffset"">
      <FacetDescriptions>
        <Precision Minimum=""0"" Maximum=""6"" DefaultValue=""6"" Constant=""false"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""interval"" PrimitiveTypeKind=""Time"">
      <FacetDescriptions>
        <Precision Minimum=""0"" Maximum=""6"" DefaultValue=""6"" Constant=""false"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""bytea"" PrimitiveTypeKind=""Binary"">
      <FacetDescriptions>
        <MaxLength DefaultValue=""1073741823"" Constant=""true"" />
        <FixedLength DefaultValue=""false"" Constant=""true"" />
      </FacetDescriptions>
    </Type>
  </Types>
</ProviderManifest>";

        internal NpgsqlProviderManifest() : base(XmlReader.Create(new StringReader(Xml)))
        {
        }

        /// <summary>
        /// Every information type throws here, so the store schema definition and mapping, which
        /// the provider supplies as XML, cannot be read. Only type mapping through GetStoreType and
        /// GetEdmType works.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new ProviderIncompatibleException("The EF6 Npgsql stand-in has no " + informationType + ".");
        }

        // Store type -> EDM type, for reading the store model.
        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            string name = storeType.EdmType.Name;
            var kind = ((PrimitiveType)storeType.EdmType).PrimitiveTypeKind;
            var edm = PrimitiveType.GetEdmPrimitiveType(kind);
            Facet f;
            switch (name)
            {
                case "text":
                    return TypeUsage.CreateStringTypeUsage(edm, true, false);
                case "varchar":
                    if (storeType.Facets.TryGetValue("MaxLength", false, out f) && !f.IsUnbounded && f.Value != null)
                        return TypeUsage.CreateStringTypeUsage(edm, true, false, (int)f.Value);
                    return TypeUsage.CreateStringTypeUsage(edm, true, false);
                case "numeric":
                    Facet p, s;
                    if (storeType.Facets.TryGetValue("Precision", false, out p) && p.Value != null && !p.IsUnbounded
                        && storeType.Facets.TryGetValue("Scale", false, out s) && s.Value != null && !s.IsUnbounded)
                        return TypeUsage.CreateDecimalTypeUsage(edm, (byte)p.Value, (byte)s.Value);
                    return TypeUsage.CreateDecimalTypeUsage(edm);
                case "date":
                case "timestamp":
                    return TypeUsage.CreateDateTimeTypeUsage(edm, null);
                case "timestamptz":
                    return TypeUsage.CreateDateTimeOffsetTypeUsage(edm, null);
                case "interval":
                    return TypeUsage.CreateTimeTypeUsage(edm, null);
                case "bytea":
                    return TypeUsage.CreateBinaryTypeUsage(edm, false);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        // EDM type -> store type, for the columns Code First maps the properties to.
        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var prim = edmType.EdmType as PrimitiveType;
            if (prim == null)
                throw new ArgumentException("The EF6 Npgsql stand-in maps primitive types only, not " + edmType.EdmType.FullName + ".");
            Facet f;
            switch (prim.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Int16: return Store("int2");
                case PrimitiveTypeKind.Int32: return Store("int4");
                case PrimitiveTypeKind.Int64: return Store("int8");
                case PrimitiveTypeKind.Double: return Store("float8");
                case PrimitiveTypeKind.Boolean: return Store("bool");
                case PrimitiveTypeKind.Decimal:
                    Facet p, s;
                    if (edmType.Facets.TryGetValue("Precision", false, out p) && p.Value != null && !p.IsUnbounded
                        && edmType.Facets.TryGetValue("Scale", false, out s) && s.Value != null && !s.IsUnbounded)
                        return TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType["numeric"], (byte)p.Value, (byte)s.Value);
                    return TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType["numeric"]);
                case PrimitiveTypeKind.String:
                    // FixedLength is not checked, so a fixed-length string also becomes varchar or
                    // text; the provider stores it as a fixed-length character type instead.
                    if (edmType.Facets.TryGetValue("MaxLength", false, out f) && !f.IsUnbounded && f.Value != null)
                        return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["varchar"], true, false, (int)f.Value);
                    return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["text"], true, false);
                case PrimitiveTypeKind.DateTime: return Store("timestamp");
                case PrimitiveTypeKind.DateTimeOffset: return Store("timestamptz");
                case PrimitiveTypeKind.Time: return Store("interval");
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["bytea"], false);
                // Any other kind throws here, Guid among them, whereas the provider maps Guid to
                // uuid.
                default:
                    throw new NotSupportedException("The EF6 Npgsql stand-in has no store type for " + prim.PrimitiveTypeKind + ".");
            }
        }

        private TypeUsage Store(string name)
        {
            return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType[name]);
        }
    }
}
