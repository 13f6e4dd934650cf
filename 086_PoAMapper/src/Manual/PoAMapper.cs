/*
 * Sends mapping, in either direction, to the format-specific mapper registered for a
 * FormatVersion. The constructor registers each injected IPoAMapperByType under its own FormatType
 * in an enum-keyed factory. Map and MapFrom look up the mapper by version and pass it both the
 * version and the object. What happens with duplicate or unregistered versions depends on
 * BaseFactoryForEnum.
 */
using PoA.Interface.Mapper;
using PoA.Interface.Models;
using PoA.Common.BaseTypes.Enums;
using System.Collections.Generic;
using Common.Interfaces.Impl.Factories;
using Common.Interfaces.Interfaces.Factory;

namespace PoA.Mapper.Manual
{
    /// <summary>
    /// Мапинг
    /// </summary>
    public class PoAMapper : IPoAMapper
    {
        /// <summary>
        /// Filled once in the constructor and only read after that.
        /// </summary>
        private readonly IBaseFactoryForEnum<FormatVersion, IPoAMapperBase> _factoryEnums;

        public PoAMapper(IEnumerable<IPoAMapperByType> mapperByTypes)
        {
            _factoryEnums = new BaseFactoryForEnum<FormatVersion, IPoAMapperBase>();
            InitFactory(mapperByTypes);
        }
        
        private void InitFactory(IEnumerable<IPoAMapperByType> mapperByTypes)
        {
            foreach (var poAMapperByType in mapperByTypes)
            {
                // The key is the mapper's own FormatType; for example, PoAMapperNoDover503 is
                // registered under NoDoverV503.
                _factoryEnums.AddInstance(poAMapperByType.FormatType, poAMapperByType);
            }
        }


        /// <summary>
        /// Получение
        /// </summary>
        /// <param name="formatVersion">Тип получаемых данных</param>
        /// <param name="objectToMap">Получаемый объект</param>
        /// <returns>Объект доверенности</returns>
        public IPoADocInfo Map(FormatVersion formatVersion, object objectToMap) => _factoryEnums.GetInstance(formatVersion).Map(formatVersion, objectToMap);
        
        

        /// <summary>
        /// Конвертация к исходному формату
        /// </summary>
        /// <param name="formatVersion">Тип формата</param>
        /// <param name="objectToMap">объект доверенности</param>
        public object MapFrom(FormatVersion formatVersion, IPoADocInfo objectToMap) => _factoryEnums.GetInstance(formatVersion).MapFrom(formatVersion, objectToMap);
  
    }
}
