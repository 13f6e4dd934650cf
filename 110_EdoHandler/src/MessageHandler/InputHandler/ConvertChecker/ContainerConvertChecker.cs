/*
 * Makes sure a doc flow is in the new store before it is processed, converting it when it is not.
 * The method finds the department from the doc flow type and asks that department's location
 * finder where the doc flow is kept. Only doc flows that are not in the new store are passed to
 * that department's converter.
 */
using System;
using System.Threading.Tasks;
using EdoConverter.Interfaces;
using EdoHandler.MessageHandler.Interface.Factories.InputHandler.ConvertChecker;
using EdoHandler.Regulations.Interfaces.Factories.Enums;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace EdoHandler.MessageHandler.InputHandler.ConvertChecker
{
    internal class ContainerConvertChecker : IContainerConvertChecker
    {
        private readonly IConverterFactory _converterFactory;
        private readonly ILocationFinderFactory _locationFinderFactory;

        public ContainerConvertChecker(IConverterFactory converterFactory, ILocationFinderFactory locationFinderFactory)
        {
            _converterFactory = converterFactory;
            _locationFinderFactory = locationFinderFactory;
        }

        public async Task CheckConvertAsync(DocFlowType docFlowType, string docFlowId)
        {
            // A null or empty id is rejected before any lookup is made.
            if (string.IsNullOrEmpty(docFlowId))
                throw new Exception(
                    $"В конвертацию передан пустой идентификатор документооборота!");

            // These two PFR doc flow types skip both the location lookup and the conversion.
            if (docFlowType == ZalneTro.Departments.PFR.DocFlow.DocFlowType.ReportEfs ||
                docFlowType == ZalneTro.Departments.PFR.DocFlow.DocFlowType.ErrorPackageHandling)
                return;

            var department = docFlowType.GetDepartmentType();
            var locationFinder = _locationFinderFactory.GetFinder(department);
            var location = await locationFinder.GetDocFlowLocation(docFlowId);
            // Doc flows already in the new store need no conversion.
            if (location == StoreType.NewStore)
                return;

            var converter = _converterFactory.GetConverter(department);
            var result = await converter.ConvertAsync(docFlowId);
            // A false result from the converter becomes an exception naming the doc flow id and
            // the type name.
            if (!result)
                throw new Exception(
                    $"Не удалось сконвертировать документооборот [{docFlowId}]тип [{docFlowType.Name}]");
        }
    }
}
