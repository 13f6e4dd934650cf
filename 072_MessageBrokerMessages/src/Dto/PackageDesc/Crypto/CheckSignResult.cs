/*
 * Holds the outcome of a signature check: one SgnsInfo record per signature, plus a count and an
 * overall validity flag. JsonProperty fixes the JSON names. AddNewSgnsInfo appends records and
 * recomputes IsSignOk and SgnsCount from the whole list. Assigning SgnsInfo directly replaces the
 * list without touching those two aggregates.
 */
using System.Collections.Generic;
using System.Linq;
using CommonModule.Interfaces.MsgInterfaces.Crypto;
using Helper.Static.Serialization.Converter;
using Newtonsoft.Json;

namespace MessageBroker.Messages.Dto.PackageDesc.Crypto
{
    public class CheckSignResult : ICheckSignResult
    {   
        private List<ISgnsInfo> _sgnsInfos;
        public CheckSignResult()
        {
            _sgnsInfos= new List<ISgnsInfo>();
        }
        
        [JsonProperty("sgnsCount")]
        public long SgnsCount { get; set; }

        [JsonProperty("isSignOK")]
        public bool IsSignOk { get; set; }

        [JsonProperty("sgnsInfo")]
        [JsonConverter(typeof(ConcreteTypeConverter<List<SgnsInfo>>))]
        public IEnumerable<ISgnsInfo> SgnsInfo
        {
            get => _sgnsInfos; 
            // Copies the incoming sequence into a new List; a null value throws from ToList.
            set => _sgnsInfos=value.ToList();

        }

        public void AddNewSgnsInfo(IEnumerable<ISgnsInfo> inputSgnsInfo)
        {
            if(inputSgnsInfo==null)
                return;
            // Reuses the input if it is already an array, so a lazy sequence is enumerated only
            // once.
            var inputSgnsInfoArray = inputSgnsInfo as ISgnsInfo[] ?? inputSgnsInfo.ToArray();
            // Empty input returns early and leaves the aggregates unchanged, which on a fresh
            // instance means false and 0.
            if (!inputSgnsInfoArray.Any())
                return;
            _sgnsInfos.AddRange(inputSgnsInfoArray);
            // Evaluated over the combined list, so every stored record counts. For example, an
            // existing [true] plus a new [true, false] gives false, and SgnsCount becomes 3.
            IsSignOk = _sgnsInfos.All(q => q.SignOk);
            SgnsCount = _sgnsInfos.Count;

        }
    }

    public class SgnsInfo:ISgnsInfo
    {
        [JsonProperty("certValid")]
        public bool CertValid { get; set; }

        [JsonProperty("sgnValid")]
        public bool SgnValid { get; set; }

        [JsonProperty("sgnCN")]
        public string SgnCn { get; set; }

        [JsonProperty("sgnDT")]
        public string SgnDt { get; set; }

        [JsonProperty("sgnCertThumb")]
        public string SgnCertThumb { get; set; }

        [JsonProperty("errMsg")]
        public string ErrMsg { get; set; }

        [JsonProperty("publicKeyBodyInBase64")]
        public string PublicKeyBodyInBase64 { get; set; }

        [JsonProperty("signOK")]
        public bool SignOk { get; set; }
    }


}
