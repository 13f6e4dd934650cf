/*
 * Routes each transaction to the department-specific ICreatePackDep registered for it. Before
 * routing, it runs IPrepareDoc over the package so that every document has a DocSourceContent.
 * Implementations arrive as a sequence in the constructor and are registered in the factory by
 * their Department value.
 */
namespace PackContainer
{
    using CommonModule.CommonFactory;
    using CommonModule.Interfaces.BaseFactory;
    using CommonModule.Interfaces.MsgInterfaces;

    using Common.Interfaces.Enums;

    using PackContainer.Interfaces;
    using PackContainer.Interfaces.Support;

    /// <summary>
    ///     Объект, который создает пакеты для городских и пользовательских пакетов!
    /// </summary>
    public class Packer : ICreatePack
    {
        #region Fields

        private readonly IBaseFactoryDepartment<ICreatePackDep> _createPackFactoryDepartment;

        private readonly IPrepareDoc _prepareDoc;

        #endregion

        #region Constructors and Destructors

        /// <inheritdoc />
        public Packer(
            System.Collections.Generic.IEnumerable<ICreatePackDep> createPackDeps,
            IPrepareDoc prepareDoc)
        {
            this._prepareDoc = prepareDoc;

            // The factory is created here and filled once in the constructor; no other code adds
            // instances afterwards.
            this._createPackFactoryDepartment = new BaseFactoryDepartment<ICreatePackDep>();
            this.InitFactory(createPackDeps);
        }

        #endregion

        #region Interface Implementations

        /// <inheritdoc />
        public ITransBuildResult CreateTransResult(ITransInfo transForBuild)
        {
            // Preparation must come first, because the department builders copy and describe each
            // document's DocSourceContent.
            this._prepareDoc.ZipDocFromPackage(transForBuild.PackageDesc);
            return this._createPackFactoryDepartment.GetInstance(transForBuild.InputContainerInfo.DepartamentName).CreateTransResult(transForBuild);
        }

        /// <inheritdoc />
        public string GetContainerName(ITransInfo transForBuild)
        {
            // GetContainerName also runs the preparation step, so for compressed documents each
            // call zips and stores the content again.
            this._prepareDoc.ZipDocFromPackage(transForBuild.PackageDesc);
            return this._createPackFactoryDepartment.GetInstance(transForBuild.InputContainerInfo.DepartamentName).GetContainerName(transForBuild);
        }
        #endregion

        #region Methods

        private void InitFactory(System.Collections.Generic.IEnumerable<ICreatePackDep> createPackDeps)
        {
            foreach (ICreatePackDep createPackDep in createPackDeps)
            {
                // Each implementation is keyed by its Department; lookups use the incoming
                // container's DepartamentName.
                this._createPackFactoryDepartment.AddInstance(createPackDep.Department, createPackDep);
            }
        }
        #endregion
    }
}
