/*
 * Serves both IMkProvider and IMk with a Desktop type. Init only raises IsMkInit, and Extract
 * forwards to the injected online service and relabels its result. Visualize returns a fixed PDF
 * path without reading the batch. Validate, ExtractWithValidate and GetDocCircInfo throw
 * NotImplementedException.
 */
using Helper.Static.Common.Serialization;
using MK.Interface;
using MK.Interface.Models;
using MK.Interface.Models.Enums;
using MK.Interface.Models.Impl;
using MK.Interface.Models.Impl.VisualizationParams;
using MK.Interface.Models.Result;
using System;
using System.Threading.Tasks;

using Result = MK.Interface.Models.Impl.Result;

namespace WebModuleSystem.Cons.TestApp.ImplNativeService
{

    public class NativeMkFake : IMkProvider, IMk
    {
        /// <summary>
        /// The container supplies the IMkOnline instance, and Extract is its only user.
        /// </summary>
        public NativeMkFake(IMkOnline mkOnline)
        {
            _mkOnline = mkOnline;
        }

        public MkType TypeOf => MkType.Desktop;

        public bool IsMkInit { get; set; }

        public Task Init()
        {
            IsMkInit = true;
            return Task.CompletedTask;
        }

        public Task<IResult> Extract(IDocumentBatch documentBatch)
        {
            // Waits on the online Extract through Result, so the returned task is already
            // finished, and a failure there surfaces from this call as an AggregateException. Only
            // MkResult is kept, and the result is marked as original data with IsValidSuccess
            // false.
            return Task.FromResult<IResult>(new Result
            {
                MkResult = _mkOnline.Extract(documentBatch).Result.MkResult,
                ValidResultDesc = ValidResultSrc.OriginalData,
                IsValidSuccess = false
            });
        }

        public Task<IResult> Validate(IDocumentBatch documentBatch)
        {
            throw new NotImplementedException();
        }

        public Task<IResult> ExtractWithValidate(IDocumentBatch documentBatch)
        {
            throw new NotImplementedException();
        }

        public Task<IResult> GetDocCircInfo(string fileName)
        {
            throw new NotImplementedException();
        }

        public Task<IResult> Visualize(IDocumentBatch documentBatch, IVisualizationParams visualizationParams)
        {
            // The batch and parameters are ignored, and nothing here checks whether the serialized
            // path exists.
            return Task.FromResult<IResult>(new Result
            {
                MkResult = JsonSerializerHelper.JsonSerialize(new VisualizationResult() { ResultPath= "C:\\Program Files (x86)\\Adobe\\Acrobat Reader DC\\Reader\\1494870C-9912-C184-4CC9-B401-A53F4D8DE290.pdf" }, true),
                ValidResultDesc = ValidResultSrc.OriginalData,
                IsValidSuccess = true
            });
        }

        private IMkOnline _mkOnline;
    }
}
