/*
 * Helpers for building certificate requests. Two parsers turn distinguished-name strings into
 * attribute/value pairs, and lookup tables map a provider category to hash and signature OIDs. A
 * transliteration step builds ASCII key-container names from cn and inn. FillFromHex turns a hex
 * string into bytes, and HashAlgorithmByPublicKeyOid maps a public key OID to a native algorithm
 * id. GetAltNameInfoBuf builds a native alternative-name structure in memory from a
 * HeapBlockRetainer and passes it to the CryptEncodeObject extensions, which ask for the size,
 * allocate and then encode; native failures are logged through LoggerHelper and thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace IxdeTro.Helper.ReenroleManager
{
    internal static class CertRequestHelper
    {
        /// <summary>
        /// Parses a DN left to right into (name, value) pairs in input order and keeps duplicates.
        /// Each name is the raw text before '='. With bSkipQM true, enclosing quotes are dropped;
        /// with false, quote and backslash characters stay in the value. Example: CN=Ivan, O="A, B"
        /// gives (CN, Ivan) and (O, A, B), because a comma inside quotes does not end the value.
        /// </summary>
        internal static List<(string key, string value)> SplitDN(this string strDN, bool bSkipQM = true)
        {
            var list = new List<(string key, string value)>();
            var nPos = 0;

            // At the top of each pass nPos points at the next attribute name, because whitespace
            // after the previous separator was already skipped.
            while (nPos < strDN.Length)
            {
                var nPosEq = strDN.IndexOf('=', nPos);
                // Trailing text without '=' is ignored, so "CN=x, junk" yields only (CN, x).
                if (nPosEq == -1)  // не найдено равно - выходим
                    break;
                var attName = strDN.Substring(nPos, nPosEq - nPos);
                nPos = nPosEq + 1;  // сразу после =

                var sb = new StringBuilder();
                var skipQm = false;  // значение в кавычках
                // A value that opens with a quote turns on quoted mode, in which commas belong to
                // the value.
                if (nPos < strDN.Length && strDN[nPos] == '\"')
                {
                    if (!bSkipQM)
                        sb.Append(strDN[nPos]);
                    nPos++;
                    skipQm = true;  // начинаем пропускать символ и встретилась кавычка
                }

                // Input that ends right after '=' or right after the opening quote adds no pair
                // for that attribute.
                if (nPos >= strDN.Length)
                    break;

                while (nPos < strDN.Length)
                {
                    var ch = strDN[nPos];
                    switch (ch)
                    {
                        case '\"':  // двойные кавычки - спец символ
                            // Inside quotes, a doubled quote stands for one literal quote and
                            // quoted mode continues, while a single quote ends the quoted section;
                            // outside quotes, a quote is copied like any other character.
                            if (skipQm) // если были кавычки и встретился спец символ
                            {
                                if (!bSkipQM)
                                    sb.Append(strDN[nPos]);
                                if (nPos + 1 < strDN.Length && strDN[nPos + 1] == '\"') // если следом еще кавычка,
                                 // значит символ кавычки надо вставить
                                {
                                    sb.Append('\"');
                                    nPos++;
                                }
                                else skipQm = false; // если следом за ней не кавычка, то выключаем пропуск
                            }
                            else
                                sb.Append(strDN[nPos]);

                            nPos++;
                            break;

                        // A backslash escapes the next character. Outside quotes that character is
                        // copied as is, so \, keeps a comma in the value; with bSkipQM false the
                        // backslash itself is kept as well.
                        case '\\':  // экранирующий символ
                            {
                                if (!bSkipQM)
                                    sb.Append(strDN[nPos]);
                                nPos++;
                                // A backslash at the very end clears the value, so the attribute
                                // is dropped; this break leaves only the switch, and the outer
                                // loops then end because nPos is past the end.
                                if (nPos >= strDN.Length)
                                {
                                    sb.Clear();
                                    break;
                                }

                                // Inside quotes with bSkipQM true, the backslash is kept before
                                // every character except a backslash or a quote, so only \\ and \"
                                // are unescaped there.
                                if (skipQm)
                                {
                                    if (bSkipQM)
                                    {
                                        if (strDN[nPos] != '\\' && strDN[nPos] != '\"')
                                            sb.Append('\\');
                                    }
                                    sb.Append(strDN[nPos]);
                                }
                                else sb.Append(strDN[nPos]);

                                nPos++;
                            }
                            break;

                        default:
                            // Outside quotes a comma is not consumed here but left for the
                            // separator check below, which also gives an empty value when the
                            // value starts with a comma.
                            if (skipQm || strDN[nPos] != ',')
                            {
                                sb.Append(strDN[nPos]);
                                nPos++;
                            }
                            break;
                    }

                    // Only outside quotes does a comma end the value; it is consumed so the next
                    // attribute starts after it.
                    if (!skipQm) // если не из кавычек
                    {
                        if (nPos < strDN.Length && strDN[nPos] == ',')
                        {
                            nPos++;
                            break; // иначе ищем следующий символ, как начало следующего атрибута
                        }
                    }
                }

                // Empty values are not added, so "CN=,O=x" yields only (O, x).
                if (sb.Length > 0)
                    list.Add((attName, sb.ToString()));

                while (nPos < strDN.Length && Char.IsWhiteSpace(strDN[nPos])) // ищем начало следующего символа
                    nPos++;
            }

            return list;
        }

        /// <summary>
        /// Returns the hash OID for a provider category, or an empty string for any unlisted
        /// category. The categories are grouped the same way as in
        /// SignatureAlgorithmByCryptoProviderCategory and KeyAlgorithmByCryptoProviderCategory.
        /// </summary>
        internal static string HashMethodByCryptoProviderCategory(Interface.Enums.CspType provider_category)
        {
            switch (provider_category)
            {
                case Interface.Enums.CspType.Gost2001:
                case Interface.Enums.CspType.__PROV_GOST_94_DH:
                case Interface.Enums.CspType.__PROV_DH_SF:
                    return "1.2.643.2.2.9";  //	szOID_CP_GOST_R3411 : ГОСТ Р 34.11-94 Hash
                case Interface.Enums.CspType.Gost2012_256:
                case Interface.Enums.CspType.__PROV_GOST_2001_DH:
                    return "1.2.643.7.1.1.2.2";  //	szOID_CP_GOST_R3411_12_256 : ГОСТ Р 34.11-2012 Hash
                case Interface.Enums.CspType.Gost2012_512:
                case Interface.Enums.CspType.__PROV_GOST_2012_256:
                    return "1.2.643.7.1.1.2.3";//	szOID_CP_GOST_R3411_12_512 : ГОСТ Р 34.11-2012 Hash
                default:
                    return "";
            }
        }

        /// <summary>
        /// Unlisted categories give an empty string here rather than an exception, unlike
        /// KeyAlgorithmByCryptoProviderCategory.
        /// </summary>
        internal static string SignatureAlgorithmByCryptoProviderCategory(Interface.Enums.CspType providerCategory)
        {
            switch (providerCategory)
            {
                case Interface.Enums.CspType.Gost2001:
                case Interface.Enums.CspType.__PROV_DH_SF:
                case Interface.Enums.CspType.__PROV_GOST_94_DH:
                    return "1.2.643.2.2.3";//ГОСТ Р 34.10-2001 Signature
                case Interface.Enums.CspType.Gost2012_256:
                case Interface.Enums.CspType.__PROV_GOST_2001_DH:
                    return "1.2.643.7.1.1.3.2";//GOSTR3411_2012_256
                case Interface.Enums.CspType.Gost2012_512:
                case Interface.Enums.CspType.__PROV_GOST_2012_256:
                    return "1.2.643.7.1.1.3.3";//GOSTR3411_2012_512
                default:
                    return "";
            }
        }

        /// <summary>
        /// Joins the transliterated cn, the transliterated inn only when it has 10 or 12
        /// characters, and the local time to the second, with underscores between them. Example: cn
        /// "ООО" with inn "7701234567" gives "ooo_7701234567_" followed by the time stamp; an inn
        /// of any other length is left out, including one shortened by dropped characters.
        /// </summary>
        internal static string GenContainerNameByCnAndINN(string cn, string inn)
        {
            var containerName = Transliterate(inn);
            string containerNameRet;
            if (containerName.Length == 10 || containerName.Length == 12)
            {
                // Two calls within the same second with the same inputs return the same name,
                // since the time stamp stops at seconds.
                containerNameRet = $"{Transliterate(cn)}_{containerName}_{DateTime.Now:dd.MM.yyyy_HH.mm.ss}";
            }
            else
            {
                containerNameRet = $"{Transliterate(cn)}_{DateTime.Now:dd.MM.yyyy_HH.mm.ss}";
            }

            return containerNameRet;
        }


        /// <summary>
        /// Lowercases the text and writes only characters found in GetTransMap, so spaces,
        /// punctuation, ъ and ь never appear in the result. A space budget of max(1, spaces − 1)
        /// decides which letters are kept: words are copied whole until that many spaces have been
        /// passed, and each later word adds only its first character. Examples: "Иван Петров" gives
        /// "ivanp", "Иван Петрович Сидоров" gives "ivanps", and text without spaces is copied in
        /// full.
        /// </summary>
        internal static string Transliterate(string text)
        {
            text = text.ToLower();
            // Оставить пробел только первый, недопустим несколько пробелов подряд
            var countSpaces = text.Count(ch => ch == ' ');
            countSpaces--;   // доступно для использования пробелов на 1 меньше
            if (countSpaces < 1)
                countSpaces = 1;
            var map = GetTransMap();
            var sb = new StringBuilder();
            // letterSpace starts true, so the first character after the budget runs out is still
            // written.
            bool letterSpace = true; // начало строки - пробел уже есть
            foreach (var ch in text)
            {
                if ((countSpaces > 0 ||
                    letterSpace) && map.TryGetValue(ch, out var val)) // счетчик доступных пробелов и после пробела д.б. буквы
                    sb.Append(val);

                // A space first uses up the budget; once the budget is zero, each further space
                // sets letterSpace again so the next character is written, and that character
                // clears it.
                if (ch == ' ')
                {
                    if (countSpaces > 0)
                        countSpaces--;
                    else
                        letterSpace = true;
                }
                else if (countSpaces == 0)
                    letterSpace = false;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Builds a new dictionary on every call: lowercase Cyrillic letters map to Latin strings,
        /// and the loops below add a–z and 0–9 mapped to themselves; uppercase letters, spaces and
        /// punctuation have no entry.
        /// </summary>
        internal static Dictionary<char, string> GetTransMap()
        {
            var dict = new Dictionary<char, string>
            {
                {'а', "a"},
                {'б', "b"},
                {'в', "v"},
                {'г', "g"},
                {'д', "d"},
                {'е', "e"},
                {'ё', "e"},
                {'ж', "zh"},
                {'з', "z"},
                {'и', "i"},
                {'й', "y"},
                {'к', "k"},
                {'л', "l"},
                {'м', "m"},
                {'н', "n"},
                {'о', "o"},
                {'п', "p"},
                {'р', "r"},
                {'с', "s"},
                {'т', "t"},
                {'у', "u"},
                {'ф', "f"},
                {'х', "kh"},
                {'ц', "tc"},
                {'ч', "ch"},
                {'ш', "sh"},
                {'щ', "shch"},
                {'ы', "y"},
                {'э', "e"},
                {'ю', "iu"},
                {'я', "ia"}
            };

            for (char ch = 'a'; ch <= 'z'; ch++)
                dict[ch] = new string(ch, 1);

            for (char ch = '0'; ch <= '9'; ch++)
                dict[ch] = new string(ch, 1);

            return dict;
        }

        /// <summary>
        /// A simpler DN parser into a dictionary. Each value runs from its '=' to the last comma
        /// before the next '='; names and values are trimmed, and a repeated name keeps its last
        /// value. Example: "CN=Ivan, O=Org" gives CN=Ivan and O=Org, and "O=A, B" keeps "A, B"
        /// because no '=' follows the comma.
        /// </summary>
        internal static Dictionary<string, string> ParseDn(string strDN)
        {
            var retVal = new Dictionary<string, string>();

            var nPos = 0;
            var nPosEq = strDN.IndexOf('=', nPos);
            // The loop needs a '=' after the first character, so input with no '=' or starting
            // with '=' gives an empty dictionary.
            while (nPosEq > 0)
            {
                var attName = strDN.Substring(nPos, nPosEq - nPos);
                var nPosEq2 = strDN.IndexOf('=', nPosEq + 1);
                string attValue;
                if (nPosEq2 < 0)
                    attValue = strDN.Substring(nPosEq + 1);
                else
                {
                    // Walks back from the next '=' to the comma that ends this value, leaving nPos
                    // just after it, where the next name starts.
                    nPos = nPosEq2;
                    while (--nPos > nPosEq && strDN[nPos] != ',') ;
                    nPos++;
                    // The length leaves out the comma. In "CN=Ivan, O=Org" the comma is at index
                    // 7, nPos becomes 8, and the value is the four characters from index 3,
                    // "Ivan".
                    attValue = strDN.Substring(nPosEq + 1, nPos - (nPosEq + 1) - 1);
                }

                attName = attName.Trim();
                attValue = attValue.Trim();
                // A doubled quote becomes one literal quote and single quotes are removed; the
                // temporary marker keeps doubled quotes from being removed with the single ones.
                retVal[attName] = attValue.Replace("\"\"", "%^&(#)").Replace("\"", "").Replace("%^&(#)", "\"");
                nPosEq = nPosEq2;
            }

            return retVal;
        }

        /// <summary>
        /// Tries the keys in order and returns the value of the first one present, or an empty
        /// string when none is found or no keys are given.
        /// </summary>
        internal static string GetDnField(IDictionary<string, string> mapDn, params string[] keys)
        {
            foreach (var key in keys)
                if (mapDn.TryGetValue(key, out var val))
                    return val;
            return "";
        }

        /// <summary>
        /// Maps a public key algorithm OID to the native hash id named in each comment. Matching is
        /// exact, and any other OID, null included, throws AlgorithmIsNotFound without going
        /// through LoggerHelper.
        /// </summary>
        internal static uint HashAlgorithmByPublicKeyOid(string pszObjId)
        {
            if (pszObjId == "1.2.643.2.2.19")
                return 0x801e;  // CALG_GR3411

            if (pszObjId == "1.2.643.7.1.1.1.1")
                return 0x8021;  // CALG_GR3411_2012_256

            if (pszObjId == "1.2.643.7.1.1.1.2")
                return 0x8022;  // CALG_GR3411_2012_512

            throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.AlgorithmIsNotFound, "Hash algorithm not found", 0);
        }

        /// <summary>
        /// Converts hex to bytes, two characters per byte with the high nibble first, in either
        /// letter case: "0aFF" gives {0x0A, 0xFF} and an empty string gives an empty array. The
        /// error text refers to a certificate thumbprint.
        /// </summary>
        internal static byte[] FillFromHex(string sHexValue)
        {
            var strLength = sHexValue.Length;

            string csError = "Не удалось преобразовать отпечаток сертификата в массив данных.";

            int Hex2Int(char ch)
            {
                int retVal;
                if (ch >= '0' && ch <= '9')
                    retVal = ch - '0';
                else if (ch >= 'a' && ch <= 'f')
                    retVal = (ch - 'a') + 10;
                else if (ch >= 'A' && ch <= 'F')
                    retVal = (ch - 'A') + 10;
                else
                    throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.InvalidFormat, csError, 0);
                return retVal;
            }

            // Length is checked before any conversion, so an odd-length string fails even when
            // every character is valid hex.
            if (strLength % 2 != 0)
                throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.InvalidFormat, csError, 0);

            var val = new byte[strLength / 2];

            for (var i = 0; i < val.Length; i++)
            {
                var hiPart = Hex2Int(sHexValue[i * 2]);
                var loPart = Hex2Int(sHexValue[i * 2 + 1]);
                val[i] = (byte)((hiPart << 4) | loPart);
            }

            return val;
        }

        /// <summary>
        /// Encodes a subject alternative name from name/value pairs, and every key must be exactly
        /// "DNS". The entry array, the wide strings and the info structure are all allocated
        /// through heapBlocks, which has to keep them until the encoder has returned.
        /// </summary>
        internal static unsafe byte[] GetAltNameInfoBuf(
            this NativeLibs.Interfaces.ITxCryptoNativeApi cryptoNativeApi,
            IList<KeyValuePair<string, string>> altNames,
            SignHashHelper.HeapBlockRetainer heapBlocks,
            InternalInterfaces.ILoggerAdapter logger)
        {
            // All entries sit back to back in one block that pAltNameEntry walks by pointer
            // increments, so the size here must match the number of loop iterations.
            var ptrAltNameEntry = heapBlocks.Alloc(
                Marshal.SizeOf(typeof(NativeLibs.Interfaces.CommonObject.CommonStructure.CERT_ALT_NAME_ENTRY)) *
                altNames.Count);

            var pAltNameEntry =
                (NativeLibs.Interfaces.CommonObject.CommonStructure.CERT_ALT_NAME_ENTRY*)
                (void*)ptrAltNameEntry;
            foreach (var item in altNames)
            {
                // A non-DNS key stops the build part-way with a logged TxArgumentException; blocks
                // already allocated stay with heapBlocks.
                if (item.Key != "DNS")
                    throw LoggerHelper.LogException(new Interface.Exceptions.TxArgumentException("Допустимы только значения типа  DNS"), logger);

                pAltNameEntry->dwAltNameChoice = 3; //;CERT_ALT_NAME_DNS_NAME -              3;
                pAltNameEntry->Value.pwszDNSName = heapBlocks.AllocWideString(item.Value);
                pAltNameEntry++;
            }

            var altInfo = new NativeLibs.Interfaces.CommonObject.CommonStructure.CERT_ALT_NAME_INFO
            {
                cAltEntry = altNames.Count,
                rgAltEntry = ptrAltNameEntry
            };

            // The info structure is copied to native memory so its address can be passed to the
            // encoder; its rgAltEntry still points at the entry block above.
            var nAltInfo = heapBlocks.AllocStruct(altInfo);

            // Uses the int overload of CryptEncodeObject, where the structure type is a numeric id
            // rather than an OID string.
            return cryptoNativeApi.CryptEncodeObject(65537
                , 12 //szOID_SUBJECT_ALT_NAME2 OID_SUBJECT_ALT_NAME2 12
                , nAltInfo,
                "Не удалось закодировать объект Дополнительное имя субъекта сертификата", logger);
        }
        
        /// <summary>
        /// Calls the native encoder twice: first with a null buffer to get the size in cbEncoded,
        /// then with an array of that size. Either failure is logged and thrown as
        /// CryptEncodeObjectFailed with the native last error; the returned array keeps the length
        /// from the first call.
        /// </summary>
        internal static byte[] CryptEncodeObject(
            this NativeLibs.Interfaces.ITxCryptoNativeApi cryptoNativeApi,
            int dwCertEncodingType,
            int lpszStructType,
            IntPtr pvStructInfo,
            string csErrorMessage, InternalInterfaces.ILoggerAdapter logger)
        {
            int cbEncoded = 0;
            if (!cryptoNativeApi.CryptEncodeObject(dwCertEncodingType, lpszStructType, pvStructInfo, null, ref cbEncoded))
                throw LoggerHelper.LogException(new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.CryptEncodeObjectFailed,
                    csErrorMessage, cryptoNativeApi.GetLastError), logger);
            var pbEncoded = new byte[cbEncoded];
            if (!cryptoNativeApi.CryptEncodeObject(dwCertEncodingType, lpszStructType, pvStructInfo, pbEncoded, ref cbEncoded))
                throw LoggerHelper.LogException(new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.CryptEncodeObjectFailed,
                    csErrorMessage, cryptoNativeApi.GetLastError), logger);
            return pbEncoded;
        }

        /// <summary>
        /// The same two-call sequence as the overload above, for structure types named by an OID
        /// string.
        /// </summary>
        internal static byte[] CryptEncodeObject(
            this NativeLibs.Interfaces.ITxCryptoNativeApi cryptoNativeApi,
            int dwCertEncodingType,
            string lpszStructType,
            IntPtr pvStructInfo,
            string csErrorMessage, InternalInterfaces.ILoggerAdapter logger)
        {
            int cbEncoded = 0;
            if (!cryptoNativeApi.CryptEncodeObject(dwCertEncodingType, lpszStructType, pvStructInfo, null, ref cbEncoded))
                throw LoggerHelper.LogException(new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.CryptEncodeObjectFailed,
                    csErrorMessage, cryptoNativeApi.GetLastError), logger);
            var pbEncoded = new byte[cbEncoded];
            if (!cryptoNativeApi.CryptEncodeObject(dwCertEncodingType, lpszStructType, pvStructInfo, pbEncoded, ref cbEncoded))
                throw LoggerHelper.LogException(new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.CryptEncodeObjectFailed,
                    csErrorMessage, cryptoNativeApi.GetLastError), logger);
            return pbEncoded;
        }
    }
}
