/*
 * Drives the response step for an Fss document flow identified by xmid and box name: conversion
 * through the shared converter, then a reading-confirmation container prepared for the stored
 * flow. ConvertEdo skips conversion when the table row is already marked converted.
 * NeedSendResponseFss reads the flow's serialized progress to tell callers whether the response is
 * still owed.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using EdoConverter.Interfaces;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.ReadingConfirmationContainerSender;
using EdoHandler.Regulations.Interfaces.Handlers;
using Common.ProgressEdo;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Fss;
using Helper.Static.Common.Serialization;

namespace EdoHandler.Regulations.Handlers
{
    public class FssResponseSender : IFssResponseSender
    {
        private readonly IEdoConverter<FssDocFlow> _fssConverter;
        private readonly IReadingConfirmationContainerSender _sender;
        private readonly IDocFlowsRepo<FssDocFlow> _fssFlowsRepo;
        private readonly IFssTableRepo _fssTableRepo;

        public FssResponseSender(IEdoConverter<FssDocFlow> fssConverter, IReadingConfirmationContainerSender sender, IDocFlowsRepo<FssDocFlow> fssFlowsRepo, IFssTableRepo fssTableRepo)
        {
            _fssConverter = fssConverter;
            _sender = sender;
            _fssFlowsRepo = fssFlowsRepo;
            _fssTableRepo = fssTableRepo;
        }

        public async Task SendResponse(string xmid, string boxName)
        {
            // Conversion runs first and a false result throws, so PrepareAsync is reached only
            // after the converter reports success; it receives the stored flow's Id, not xmid.
            if (!await _fssConverter.ConvertAsync(xmid))
            {
                throw new Exception("Ошибка конвертации");
            }

            var flow = await _fssFlowsRepo.GetFirstWhereAsync(q => q.DocFlowId == xmid && q.BoxName == boxName);
            await _sender.PrepareAsync(flow.Id);
        }

        public async Task ConvertEdo(string xmid, string boxName)
        {
            var fTable = await _fssTableRepo.GetFirstWhereAsync(q => q.DocFlowId == xmid && q.BoxName == boxName);
            // A Converted value of 1 on the matching table row returns without calling the
            // converter; any other value converts again.
            if (fTable.Converted == 1)
                return;
            if (!await _fssConverter.ConvertAsync(xmid))
            {
                throw new Exception("Ошибка конвертации");
            }
        }

        public async Task<NeedSendResponseState> NeedSendResponseFss(string xmid, string boxName)
        {
            var flow = await _fssFlowsRepo.GetFirstWhereAsync(q => q.DocFlowId == xmid && q.BoxName == boxName);
            ProgressInfo? info = flow.Progress.JsonDeserialize<ProgressInfo>();
            // A state is looked for only when the progress JSON holds more than one transition, so
            // a missing or single-entry list yields NoNeed. Example: entries with codes 1 and 2,
            // the code-2 one at -1, give NeedSend; code 2 at 0 gives AlreadySent; no code-2 entry
            // gives NoNeed.
            if (info?.TransStates != null && info.TransStates.Count > 1)
            {
                var state = info.TransStates.FirstOrDefault(r => r.TransCode == 2);
                if (state != null)
                {
                    if ((int)state.TransactionState == -1)
                    {
                        return NeedSendResponseState.NeedSend;
                    }

                    return NeedSendResponseState.AlreadySent;
                }
            }
            return NeedSendResponseState.NoNeed;
        }
    }
}
