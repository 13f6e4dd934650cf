/*
 * Contract for building the list of certificates used to attempt decryption of incoming
 * containers, chosen by direction and doc-flow type.
 */
using System.Collections.Generic;
using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Abstractions.Abstract;
using IxdeTro.Interface.Data.InternalAbstract;

namespace EdoHandler.MessageHandler.InputHandler.DecryptCerts
{
    /// <summary>
    /// Генератор сертификатов, которыми будут пробовать расшифровать входящие контейнеры
    /// </summary>
    internal interface IDecryptCertsGenerator
    {
        IList<X509Certificate2Tx> CreateListFromDirection(
            DirectionInfo direction, 
            DocFlowType docFlowType);
    }
}
