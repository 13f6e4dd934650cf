/*
 * Fetches the whole response body at a URL and returns it as a byte array, using the settable
 * Timeout property (1000 ms by default) as the request timeout.
 */
using System;
using System.IO;
using System.Net;
using IxdeTro.InternalInterfaces.Crl;

namespace IxdeTro.Helper.Crl
{
    internal class CrlDownloader : ICrlDownloader
    {
        public int Timeout { get; set; }

        private const int CrlRequestTimeout = 1000;

        public CrlDownloader(int timeout = CrlRequestTimeout)
        {
            Timeout = timeout;
        }

        public byte[] CrlDownload(string url)
        {
            var bcrl = new byte[0];
            if (WebRequest.Create(url) is HttpWebRequest hrq)
            {
                hrq.Timeout = Timeout;
                using (var vs = hrq.GetResponse())
                {
                    using (var stream = vs.GetResponseStream())
                        using (var ms = new MemoryStream())
                        {
                            if (stream != null)
                            {
                                stream.CopyTo(ms);
                                bcrl = ms.ToArray();
                            }
                        }
                    vs.Close();
                }
            }
            
            
            return bcrl;
        }
    }
}
