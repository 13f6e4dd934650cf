using System;
using EdoConverter.BackgroundService.Base;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;

namespace EdoConverter.BackgroundService
{
    /// <summary>
    /// Converter worker for the Cyrovel department. It runs on the same schedule and stop rule as
    /// the Fss worker.
    /// </summary>
    public class CyrovelEdoConverterWorker : EdoConverterWorkerBase
    {
        public CyrovelEdoConverterWorker(IServiceProvider serviceProvider,
            ILoggerFactory loggerFactory) : base(serviceProvider, loggerFactory)
        {
        }

        protected override string Name => "CyrovelEdoConverterWorker";

        /// <summary>
        /// The value passed to IConverterFactory to pick the converter.
        /// </summary>
        protected override DepartmentType DepartmentType => ZalneTro.Departments.DepartmentType.Cyrovel;
    }
}
