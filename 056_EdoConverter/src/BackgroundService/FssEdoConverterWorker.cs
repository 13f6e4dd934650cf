/*
 * Binds the shared converter worker to the Fss department, so each run converts Fss data and the
 * worker stops once the converter reports no data.
 */
using System;
using EdoConverter.BackgroundService.Base;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;

namespace EdoConverter.BackgroundService
{
    public class FssEdoConverterWorker : EdoConverterWorkerBase
    {
        public FssEdoConverterWorker(IServiceProvider serviceProvider,
            ILoggerFactory loggerFactory) : base(serviceProvider, loggerFactory)
        {
        }

        protected override string Name => "FssEdoConverterWorker";

        protected override DepartmentType DepartmentType => ZalneTro.Departments.DepartmentType.Fss;
    }
}
