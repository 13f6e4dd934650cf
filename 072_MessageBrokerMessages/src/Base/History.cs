/*
 * Keeps an ordered list of module names. The list is created on the first AddNewOperation, or
 * replaced through the OperationHistory setter, as happens when JSON is read.
 */
using System.Collections.Generic;
using System.Linq;
using CommonModule.Interfaces.Base;

namespace MessageBroker.Messages.Base
{
    public class History:IHistory
    {
        private List<string> _operationList;

        [Newtonsoft.Json.JsonConverter(typeof(Helper.Static.Serialization.Converter.ConcreteTypeConverter<List<string>>))]
        public IEnumerable<string> OperationHistory { get => _operationList; set => _operationList=value.ToList(); }

        public void AddNewOperation(string moduleName)
        {
            
            if(_operationList==null)
                _operationList=new List<string>();
            _operationList.Add(moduleName);
        }
    }
}
