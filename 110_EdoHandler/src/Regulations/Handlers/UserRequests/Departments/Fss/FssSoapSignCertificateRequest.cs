/*
 * Assembles the list of XML signers for an Fss SOAP request from the client certificate and a
 * dictionary of flag values. Each signer pairs the same client certificate with an id and an actor
 * taken from the dictionary flags, read in a fixed order. Depending on the current document flow
 * type, one extra signer built from an Rns value may then be appended. The work is synchronous;
 * GetCertificates only wraps the result in a completed task.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces;
using EdoHandler.Regulations.Models.DirectionsInfo;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Handlers.Requests;
using ZalneTro.Departments.FSS.DocFlow;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.Fss
{
    public class FssSoapSignCertificateRequest : FssCertificateRequestBase, ISoapSignCertificateRequest
    {
        private readonly Dictionary _mkDictionary;
        private readonly DocFlowType _currentDocFlowType;
        /// <summary>
        /// Flags are read in this order, so the signers appear in the result in the same order.
        /// Missing or empty flags are skipped.
        /// </summary>
        private readonly string[] _mkDictionaryFlags = {MkFlagsConst.FcActorInsurerLn, MkFlagsConst.FcActorChiefLn, MkFlagsConst.FcActorAccountantLn, MkFlagsConst.FcActorInsurer};
        /// <summary>
        /// Flow types whose requests always receive an extra recipient signer keyed by Rns.
        /// </summary>
        private readonly ZalneTro.Abstractions.Abstract.DocFlowType[] _customActors = {
            DocFlowType.Notification,
            DocFlowType.Subscription,
            DocFlowType.MessageRequest
        };
        
        
        
        
        public FssSoapSignCertificateRequest(ICertificateCacheService<FssDocFlow> certificateCacheService,
            ICertificateChooseService certificateChooseService,
            DirectionInfo directionInfo,
            Dictionary mkDictionary,
            IIxdeTro crossCrypto,
            DocFlowType currentDocFlowType)
            : base(certificateCacheService, certificateChooseService, directionInfo, crossCrypto)
        {
            _mkDictionary = mkDictionary;
            _currentDocFlowType = currentDocFlowType;
        }

        public async Task<IEnumerable<XmlSigner>> GetCertificates()
        {
            return await Task.FromResult(GetXmlSigners());
        }
        
        private IEnumerable<XmlSigner> GetXmlSigners()
        {
            // Obtained once and shared by every signer added below.
            var signer = GetClientCertificate();
            var result = new List<XmlSigner>();
            foreach (var mkFlag in _mkDictionaryFlags)
            {
                var xmlSignerString = _mkDictionary.FirstOrDefaultTx(mkFlag);
                if (!string.IsNullOrEmpty(xmlSignerString))
                {
                    // A value such as "'A','B'" gives Id A and Actor B once the single quotes are
                    // removed. A value with no comma makes splitted[1] throw
                    // IndexOutOfRangeException.
                    var splitted = xmlSignerString.Split(',');
                    var id = splitted[0].Replace("'", "");
                    var actor = splitted[1].Replace("'", "");
                    
                    result.Add(new XmlSigner
                    {
                        Id = id,
                        Actor = actor,
                        Certificate = signer
                    });
                }
            }

            if (_customActors.Contains(_currentDocFlowType))
            {
                // The Rns falls back in order: the FcRnsDopNum flag, then the FcRns flag, then the
                // Rns of the base class's FssDirection.
                var rns = _mkDictionary.FirstOrDefaultTx(MkFlagsConst.FcRnsDopNum);

                if (string.IsNullOrEmpty(rns))
                    rns = _mkDictionary.FirstOrDefaultTx(MkFlagsConst.FcRns);

                if (string.IsNullOrEmpty(rns))
                    rns = FssDirection.Rns;
                    
                result.Add(new XmlSigner
                {
                    Certificate = signer,
                    Id = "RNS_" + rns,
                    Actor = $"http://eln.fss.ru/actor/recipient/{rns}"
                });
            }
            else if (!result.Any() && _currentDocFlowType == DocFlowType.ConfirmationOfTheMainEconomicActivity)
            {
                result.Add(new XmlSigner
                {
                    Certificate = signer,
                    Id = "Body",
                    Actor = $"http://okved.fss.ru/actor/insurer/{FssDirection.Rns}"
                });
            }

            return result;
        }

    }
}
