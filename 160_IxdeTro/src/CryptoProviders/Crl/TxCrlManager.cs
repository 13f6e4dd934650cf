/*
 * Finds, downloads and checks certificate revocation lists. It reads the CRL distribution point
 * URLs from a certificate, downloads the first URL that succeeds through ICrlDownloader, and
 * parses the bytes through ICrlParser. A certificate's serial number is then looked up in the
 * parsed list. The download result carries the raw bytes, a Base64 MD5 hash of them and the URL
 * that worked. Failures inside the download, parse and URL-extraction steps are logged and turned
 * into null results rather than thrown, so callers must check for null.
 */
namespace IxdeTro.CryptoProviders.Crl;

using Interface.Crl;
using Interface.Crl.Entities;
using InternalInterfaces.Crl;
using InternalInterfaces;
using System.Collections.Generic;
using System.Linq;
using System.Formats.Asn1;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System;
using Helper;

/// <inheritdoc cref="ITxCrlManager"/>
internal class TxCrlManager : ITxCrlManager
{
    /// <summary>
    /// OID of the X.509 CRL Distribution Points extension; GetCrlUrlsByCertificate compares each
    /// extension's OID string against it exactly.
    /// </summary>
    private const string CertCrlExtension = "2.5.29.31";
    private readonly ICrlDownloader _downloader;
    private readonly ICrlParser _parser;
    private readonly ILoggerAdapter _logger;

    public TxCrlManager(ICrlDownloader downloader, ICrlParser parser, ILoggerAdapter logger)
    {
        _downloader = downloader;
        _parser = parser;
        _logger = logger;
    }

    /// <inheritdoc cref="ITxCrlManager.GetCrlRawDataByUrls"/>
    public CrlData GetCrlRawDataByUrls(IEnumerable<string> urls)
    {
        // URLs are tried in order and the first successful download wins. A failing URL is logged
        // as a warning and the next one is tried; if the sequence is empty or every URL fails, the
        // method returns null.
        foreach (var url in urls)
        {
            try
            {
                var crlRawData = _downloader.CrlDownload(url);
                var hash = ComputeCrlHash(crlRawData);
                return new CrlData()
                {
                    RawData = crlRawData,
                    Hash = hash,
                    Url = url
                };
            }
            catch (Exception ex)
            {
                _logger.LogWarning($"Ошибка при получении CRL: {ex}");
            }
        }
        return null;
    }

    /// <inheritdoc cref="ITxCrlManager.GetCrlByBin"/>
    public X509Crl2 GetCrlByBin(byte[] crlData)
    {
        try
        {
            return _parser.Parse(crlData);
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при обработке данных CRL: {ex}");
            return null;
        }
    }

    /// <inheritdoc cref="ITxCrlManager.IsCertificateInCrl(X509Certificate2,X509Crl2)"/>
    public static bool IsCertificateInCrl(X509Certificate2 cert, X509Crl2 crl)
    {
        // A certificate counts as revoked only when it is non-null, has a serial number, that
        // serial string is a key in the CRL entries, and the entry's revocation date is not later
        // than the current local time. A future-dated entry therefore returns false. crl itself is
        // dereferenced without a check, so it must not be null.
        return cert != null
            && cert.SerialNumber != null
            && crl.X509CrlEntries.TryGetValue(cert.SerialNumber, out X509CrlEntry entry)
            && entry.RevocationDate <= DateTime.Now;
    }

    /// <inheritdoc cref="ITxCrlManager.GetCrlUrlsByCertificate"/>
    public IEnumerable<string> GetCrlUrlsByCertificate(X509Certificate2 cert)
    {
        try
        {
            // Only the first extension whose URL extraction does not return null is used, and an
            // empty list from that extension is still returned as is. A certificate with no
            // distribution points extension yields null.
            return cert.Extensions.Cast<X509Extension>()
                .Where(extension => extension.Oid.Value.Equals(CertCrlExtension))
                .Select(extension => GetCrlUrlFromExtension(extension))
                .FirstOrDefault(a => a != null);
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при получении ссылок на CRL: {ex}");
            return null;
        }
    }

    /// <summary>
    /// Получить ссылки на CRL в расширении сертификата
    /// </summary>
    private IEnumerable<string> GetCrlUrlFromExtension(X509Extension extension)
    {
        try
        {
            // First pass: the multi-line text rendering of the extension is scanned for "URL="
            // followed by non-whitespace, and each captured run is taken as one URL.
            var re = new Regex("URL=(?<url>[\\S]*)");
            var asnEncodedData = new AsnEncodedData(extension.Oid, extension.RawData);
            var matchUri = asnEncodedData.Format(true);

            if (!string.IsNullOrEmpty(matchUri.Trim()))
            {
                var list = re.Matches(matchUri).Cast<Match>().Select(match => match.Groups["url"].Value).ToList();
                if (list.Count > 0)
                    return list;
            }

            // Fallback when the text rendering gave no URLs: the DER structure is walked by hand.
            var result = new List<string>();
            var extAsn = new AsnReader(asnEncodedData.RawData, AsnEncodingRules.DER);
            if (extAsn.PeekTag() == Asn1Tag.Sequence)
            {
                // Each element of the outer SEQUENCE is one distribution point; non-SEQUENCE
                // elements are skipped with ReadEncodedValue so the loop still advances.
                var extReader = extAsn.ReadSequence(Asn1Tag.Sequence);
                while (extReader.HasData)
                {
                    if (extReader.PeekTag() == Asn1Tag.Sequence)
                    {
                        var ctxt0Tag = new Asn1Tag(TagClass.ContextSpecific, 0);
                        var ctxt6Tag = new Asn1Tag(TagClass.ContextSpecific, 6);
                        // Descends into the point's [0] name, then its [0] full-name list, and
                        // reads the first entry as a [6] URI, so only the first name of each point
                        // is taken. A point built differently throws, and the catch turns that
                        // into a null result for the whole extension.
                        var oct = extReader.ReadSequence(Asn1Tag.Sequence)
                                .ReadSequence(ctxt0Tag)
                                .ReadSequence(ctxt0Tag)
                                .ReadOctetString(ctxt6Tag);
                        result.Add(Encoding.ASCII.GetString(oct));
                    }

                    else
                        extReader.ReadEncodedValue();
                }
            }
            return result;
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при получении ссылок на CRL из расширений сертификата: {ex}");
            return null;
        }
    }

    /// <summary>
    /// Получить вычисленный MD5-хэш для данных CRL
    /// </summary>
    /// <param name="rowData">Данные CRL</param>
    private static string ComputeCrlHash(byte[] rowData)
    {
        using MD5 md5 = MD5.Create();
        byte[] hash = md5.ComputeHash(rowData);
        // Example: MD5 yields 16 bytes, which Base64 encodes as 24 characters ending in "==".
        return Convert.ToBase64String(hash);
    }
}
