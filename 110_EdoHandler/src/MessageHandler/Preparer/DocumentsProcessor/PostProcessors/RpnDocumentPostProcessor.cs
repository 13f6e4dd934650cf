/*
 * Post-processor for the Rpn department that assigns attachment identifiers to container
 * documents. For transactions whose type code is 1, it reads a JSON list of attachment filenames
 * and uuids from the AttachRpn entry of the main document dictionary. It then sets IdDoc on the
 * container document whose name matches each filename. Every other transaction type leaves the
 * container as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Helper.Static.Common.Serialization;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor.PostProcessors;
using EdoHandler.Regulations.Extensions;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace EdoHandler.MessageHandler.Preparer.DocumentsProcessor.PostProcessors
{
    /// <summary>
    /// Класс обработчик документов РПН
    /// </summary>
    internal class RpnDocumentPostProcessor : IDocumentPostProcessor
    {
        /// <summary>
        /// Департамент в рамках которого работает данный класс
        /// </summary>
        public DepartmentType SupportDepartType => ZalneTro.Departments.DepartmentType.Rpn;

        /// <summary>
        /// Обработка созданного контейнера
        /// </summary>
        /// <param name="container">Контейнер</param>
        /// <param name="mkResultAdapter">ММ</param>
        /// <returns></returns>
        public Task PostProcessAsync(ZalneTro.Abstractions.Container.IContainer container, IMkResultAdapter mkResultAdapter)
        {
            var code = container.Package.TransactionType.GetCode();
            // This return comes before the null check, so a null adapter is accepted for any
            // transaction code other than 1.
            if (code != 1)
            {
                return Task.CompletedTask;
            }

            if (mkResultAdapter == null)
            {
                throw new Exception("Передан пустой IMkResultAdapter");
            }
            
            var attachRpns = GetAttachProps(mkResultAdapter.MainDocumentDictionary);
            // Null when the AttachRpn entry is missing or empty, and in that case no document is
            // changed.
            if (attachRpns != null)
            {
                foreach (var rpnAttachProp in attachRpns)
                {
                    // Only the first document with a matching name is updated; an entry whose
                    // filename matches no document, or whose uuid is empty, is skipped. Example:
                    // entries [{filename a.xml, uuid u1}] with a container document named a.xml
                    // give that document IdDoc u1.
                    var document = container.Documents.FirstOrDefault(q => q.GetDocumentName() == rpnAttachProp.Name);
                    if (document != null && !string.IsNullOrEmpty(rpnAttachProp.Uuid))
                    {
                        document.IdDoc = rpnAttachProp.Uuid;
                    }
                }
            }

            return Task.CompletedTask;
        }
        
        /// <summary>
        /// Получение свойств для вложенных документов
        /// </summary>
        /// <param name="mainDocDict">Headline.xml</param>
        /// <returns>Список имен и uuid добавляемых вложенных документов</returns>
        private IEnumerable<RpnAttachProp> GetAttachProps(Dictionary mainDocDict)
        {
            var attachRpnStr = mainDocDict.FirstOrDefaultTx(MkFlagsConst.AttachRpn);
            if (string.IsNullOrEmpty(attachRpnStr))
            {
                return null;
            }
            
            // Each JSON object maps filename and uuid onto RpnAttachProp through its
            // JsonPropertyName attributes.
            return JsonSerializerHelper.JsonDeserialize<List<RpnAttachProp>>(attachRpnStr, null);
        }
    }

    /// <summary>
    /// Дто свойства добавляемых документов
    /// </summary>
    internal class RpnAttachProp
    {
        /// <summary>
        /// Название вложения
        /// </summary>
        [JsonPropertyName("filename")]
        public string Name { get; set; }
        
        /// <summary>
        /// Uuid вложения
        /// </summary>
        [JsonPropertyName("uuid")]
        public string Uuid { get; set; }
    }
}
