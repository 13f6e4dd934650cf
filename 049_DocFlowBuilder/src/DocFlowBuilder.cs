/*
 * Routes each transaction to a per-department history builder. The constructor registers every
 * supplied IDocFlowDepBuilder in a department-keyed factory under its own DepartmentType.
 * MakeDocFlowHistory then looks up the builder by the department name of the transaction's input
 * container and hands the whole transaction to it.
 */
using System.Collections.Generic;
using CommonModule.CommonFactory;
using CommonModule.Interfaces.BaseFactory;
using CommonModule.Interfaces.MsgInterfaces;
using DocFlowBuilder.Interfaces;

namespace DocFlowBuilder {
    public class DocFlowBuilder : IDocFlowBuilder {
        readonly IBaseFactoryDepartment<IDocFlowDepBuilder> _docFlowDepFactory;
        public DocFlowBuilder( IEnumerable<IDocFlowDepBuilder> docFlowDepBuilders ) {
            this._docFlowDepFactory = new BaseFactoryDepartment<IDocFlowDepBuilder>();
            this.InitFactory( docFlowDepBuilders );
        }

        void InitFactory( IEnumerable<IDocFlowDepBuilder> docFlowDepBuilders ) {
            foreach ( var docFlowDepBuilder in docFlowDepBuilders )
                this._docFlowDepFactory.AddInstance( docFlowDepBuilder.DepartmentType, docFlowDepBuilder );
        }


        /// <summary>
        /// The lookup key comes from InputContainerInfo.DepartamentName, so a transaction reaches
        /// only the builder registered under that department.
        /// </summary>
        public void MakeDocFlowHistory( ITransInfo transInfo ) =>
            this._docFlowDepFactory
                .GetInstance( transInfo.InputContainerInfo.DepartamentName )
                .MakeDocFlowHistory( transInfo );
    }
}
