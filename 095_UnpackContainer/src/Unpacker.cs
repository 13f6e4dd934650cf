/*
 * Top-level dispatcher for containers. Department unpackers from injection are registered under
 * their DepartmentType, and each container goes to the unpacker the factory returns for
 * InputContainerInfo.DepartamentName, for example FssCommonDisturb, whose DepartmentType is Fss.
 */
using System.Collections.Generic;
using CommonModule.CommonFactory;
using CommonModule.Interfaces.BaseFactory;
using CommonModule.Interfaces.MsgInterfaces;
using UnpackContainer.Interfaces.Base;
using UnpackContainer.Interfaces.Specials;

namespace UnpackContainer;

public class Unpacker : IUnpacker
{
    #region Factory interface

    private readonly IBaseFactoryDepartment<IDepartmentUnpacker>
        _departmentUnpackerFactory;

    #endregion

    public Unpacker(IEnumerable<IDepartmentUnpacker>
        departmentUnpackers)
    {
        _departmentUnpackerFactory =
            new BaseFactoryDepartment<IDepartmentUnpacker>();
        Init(departmentUnpackers);
    }

    private void Init(IEnumerable<IDepartmentUnpacker>
        departmentUnpackers)
    {
        foreach (var unpacker in departmentUnpackers)
        {
            // Each unpacker is registered under its own DepartmentType, and the factory is filled
            // once in the constructor.
            _departmentUnpackerFactory.AddInstance(unpacker.DepartmentType, unpacker);
        }
    }

    public void UnpackContainer(ITransInfo containerInfo)
    {
        // The unpacker chosen here runs the whole department-specific pipeline on containerInfo.
        _departmentUnpackerFactory.GetInstance(containerInfo.InputContainerInfo.DepartamentName)
            .UnpackContainer(containerInfo);
    }
}
