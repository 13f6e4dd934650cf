/*
 * Mutable record of certificate fields with value equality. Equals compares subject identifiers
 * and serial first, then validity dates, then the remaining fields, returning false at the first
 * group that differs. GetHashCode combines the fields in a fixed order.
 */
using System;
using IxdeTro.Interface.Support.CertInfo;

namespace IxdeTro.Model.CertInfo
{
    internal class CertInfo : ICertInfo
    {
        public string Cn { get; set; }

        public string O { get; set; }

        public string Inn { get; set; }

        public string InnFl { get; set; }

        public string SerialNumber { get; set; }

        public DateTime NotBefore { get; set; }

        public DateTime NotAfter { get; set; }

        public string Issuer { get; set; }

        public string Thumb { get; set; }

        public string RootThumb { get; set; }

        public string RootSerialNumber { get; set; }

        public string RootCn { get; set; }

        public string RnsFss { get; set; }

        public string Eku { get; set; }

        public string SurName { get; set; }

        public string GivenName { get; set; }

        public string Country { get; set; }

        public string State { get; set; }

        public string Locality { get; set; }

        public string Street { get; set; }

        public string Ou { get; set; }

        public string Title { get; set; }

        public string Ogrn { get; set; }

        public string Snils { get; set; }

        public bool IsFL63Cert { get; set; }

        public string PublicKeyBodyInBase64 { get; set; }

        public string PublicKeyOid { get; set; }

        public string Email { get; set; }

        public string CnReal { get; set; }

        public string ProviderName { get; set; }

        public string StoreName { get; set; }
        
        public override bool Equals(object obj)
        {
            // The as-cast makes null or any object that is not a CertInfo unequal, while instances
            // of subclasses are still compared.
            var pInfo = obj as CertInfo;

            if (pInfo == null)
                return false;

            // Strings are compared with ==, which is ordinal, so a difference in case or
            // whitespace makes records unequal.
            var serialsEquals = Cn == pInfo.Cn && O == pInfo.O && Inn == pInfo.Inn && SerialNumber == pInfo.SerialNumber;
            if (!serialsEquals)
                return false;
            var datesEquals = NotBefore.Equals(pInfo.NotBefore) && NotAfter.Equals(pInfo.NotAfter);
            if (!datesEquals)
                return false;
            // Eku is compared only by the length of its trimmed text, so "a b" and "a c" count as
            // equal. InnFl, PublicKeyBodyInBase64, ProviderName and StoreName are not compared at
            // all.
            var otherParamsEquals = Issuer == pInfo.Issuer && Thumb == pInfo.Thumb &&
                                    RootThumb == pInfo.RootThumb && RootSerialNumber == pInfo.RootSerialNumber &&
                                    RootCn == pInfo.RootCn && RnsFss == pInfo.RnsFss && Eku.Trim().Length == pInfo.Eku.Trim().Length &&
                                    SurName == pInfo.SurName && GivenName == pInfo.GivenName &&
                                    Country == pInfo.Country && State == pInfo.State && Locality == pInfo.Locality &&
                                    Street == pInfo.Street && Ou == pInfo.Ou && Title == pInfo.Title &&
                                    Ogrn == pInfo.Ogrn && Snils == pInfo.Snils && IsFL63Cert == pInfo.IsFL63Cert &&
                                    PublicKeyOid == pInfo.PublicKeyOid && Email == pInfo.Email && CnReal == pInfo.CnReal;

            return otherParamsEquals;
        }

        public override int GetHashCode()
        {
            // System.HashCode is seeded randomly per process, so the resulting value differs
            // between runs and must not be stored or compared across processes; ProviderName and
            // StoreName are left out.
            var hash = new HashCode();
            hash.Add(Cn);
            hash.Add(O);
            hash.Add(Inn);
            hash.Add(InnFl);
            hash.Add(SerialNumber);
            hash.Add(NotBefore);
            hash.Add(NotAfter);
            hash.Add(Issuer);
            hash.Add(Thumb);
            hash.Add(RootThumb);
            hash.Add(RootSerialNumber);
            hash.Add(RootCn);
            hash.Add(RnsFss);
            hash.Add(Eku);
            hash.Add(SurName);
            hash.Add(GivenName);
            hash.Add(Country);
            hash.Add(State);
            hash.Add(Locality);
            hash.Add(Street);
            hash.Add(Ou);
            hash.Add(Title);
            hash.Add(Ogrn);
            hash.Add(Snils);
            hash.Add(IsFL63Cert);
	        hash.Add(PublicKeyBodyInBase64);
            hash.Add(PublicKeyOid);
            hash.Add(Email);
            hash.Add(CnReal);
            return hash.ToHashCode();
        }
    }
}
