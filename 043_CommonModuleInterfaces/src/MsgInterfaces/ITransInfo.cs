using CommonModule.Interfaces.Base;
using CommonModule.Interfaces.Input;
using CommonModule.Interfaces.MsgInterfaces.TransRelative;
using CommonModule.Interfaces.PackageDesc;

namespace CommonModule.Interfaces.MsgInterfaces
{
    /// <summary>
    /// Combines the step result with the strategy name and the operation history, so each module
    /// can see which operations ran before it and how the last one ended.
    /// </summary>
    public interface ITransInfo : ITransResultBase, IMsgHistory
    {

        /// <summary>
        /// Input data about containers
        /// </summary>
        IInputContainerInfo InputContainerInfo { get; }


        /// <summary>
        /// Input data about trans
        /// </summary>
        IInputTransInfo InputTransInfo { get; }


        /// <summary>
        /// Package desc that is created in Unzipper module
        /// </summary>
        IPackageDesc PackageDesc { get; set; }

        /// <summary>
        /// Info about parents and childs that are not set to Success status
        /// Push in it in Register
        /// </summary>
        ITransRelativeInfo TransRelativeInfo { get; set; }
    }
}
