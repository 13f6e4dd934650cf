using System;

namespace OnlineMkProxy.CommonInterfaces.BaseTypes.Exc
{
    /// <summary>
    /// Пустое описание пачки документов
    /// </summary>
    public class EmptyDocInfoException : ArgumentException
    {
        /// <summary>
        /// Пустое описание пачки документов
        /// </summary>
        public EmptyDocInfoException() : base("Один из документов в пачке не имеет описания самого по себе докуммента как объекта!")
        { }
    }
}
