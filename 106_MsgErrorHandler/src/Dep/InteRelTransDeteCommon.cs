/*
 * Forwards both relative-detection calls to the per-department detector chosen by the notice's
 * InputContainerInfo.DepartamentName. The constructor registers each injected detector under its
 * DepType, so a notice must come from a department that has a registered detector.
 */
using CommonModule.Interfaces.BaseFactory;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.MsgInterfaces.TransRelative;
using CommonModule.CommonFactory;
using System.Collections.Generic;
using MsgErrorHandler.Interfaces.Internal;

namespace MsgErrorHandler.Dep
{
    public class InteRelTransDeteCommon : IInternalRelativeTransDetector
    {
        readonly IBaseFactoryDepartment<IDepInternalRelativeTransDetector> _depRelBaseFact;

        public InteRelTransDeteCommon(IEnumerable<IDepInternalRelativeTransDetector> transOutDetectors)
        {
            _depRelBaseFact = new BaseFactoryDepartment<IDepInternalRelativeTransDetector>();

            foreach (var det in transOutDetectors)
            {
                _depRelBaseFact.AddInstance(det.DepType, det);
            }
        }

        public ITransRelative TryGetByExistDataInInpTranInfo(ITransInfo errorTransInfo)
        {
            // The same department lookup is done on every call; no detector is cached for a
            // notice.
            return _depRelBaseFact.GetInstance(errorTransInfo.InputContainerInfo.DepartamentName).TryGetByExistDataInInpTranInfo(errorTransInfo);
        }

        public ITransRelative TryGetByAttributeOfTransType(ITransInfo errorTransInfo)
        {
            return _depRelBaseFact.GetInstance(errorTransInfo.InputContainerInfo.DepartamentName).TryGetByAttributeOfTransType(errorTransInfo);
        }
    }
}
