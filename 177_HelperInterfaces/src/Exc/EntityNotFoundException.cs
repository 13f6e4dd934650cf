using System;

namespace Helper.Interfaces.Exc
{
    /// <summary>
    /// Искомая сущность (например, элемент архива) не найдена; сообщение - её имя.
    /// </summary>
    public class EntityNotFoundException : Exception
    {
        public EntityNotFoundException(string entityName) : base(entityName)
        {
        }
    }
}
