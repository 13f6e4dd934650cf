using System;
using System.Collections.Generic;
using System.IO;
using DossierInterfaces;
using PFR_EmplHistoryView.MassSend.Model.Interfaces;
using PFR_EmplHistoryView.Model.DocProxy;
using PFR_EmplHistoryView.Service;

namespace PFR_EmplHistoryView.MassSend.Model
{
    /// <summary>
    /// The mass form's requests. Each is written to the temp folder under the ЗПЭД file name of its registration
    /// number and handed to the host's callback with its organisation's credentials.
    /// </summary>
    public class ZpedModel : IZpedModel
    {
        private readonly Action<string, IAuthByLoginParam> _callback;

        public ZpedModel(List<ZpedItem> items, Action<string, IAuthByLoginParam> callback)
        {
            Items = items;
            _callback = callback;
        }

        public IReadOnlyList<ZpedItem> Items { get; }

        public bool Send(ZpedItem item)
        {
            var guid = Guid.NewGuid();
            var rns = item.Zped.Rns;
            var fileName = string.Format("ПФР_{0}_{1}_ЗПЭД_{2:yyyyMMdd}_{3}.xml", rns, HelperService.CreateUpfr(rns).Replace("-", ""), DateTime.Now, guid);
            var path = Path.Combine(Path.GetTempPath(), fileName);
            if (!ZpedDocProxy.CreateZpedDocument(item.Zped, path, guid))
                return false;
            _callback?.Invoke(path, item.AuthParam);
            return true;
        }
    }
}
