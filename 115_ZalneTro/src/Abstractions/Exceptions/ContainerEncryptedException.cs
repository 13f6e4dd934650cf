/*
 * Exception for a container that could not be loaded because it is encrypted. The message includes
 * the container name.
 */
using System;

namespace ZalneTro.Abstractions.Exceptions
{
    public class ContainerEncryptedException : Exception
    {
        public ContainerEncryptedException(string containerName)
            : base($"Не удалось загрузить контейнер с именем {containerName}. Контейнер зашифрован!")
        { }
        
    }
}
