namespace PoA.Interface.Models
{
    /// <summary>
    /// A person's name split into parts; Patronymic may be empty, so building a full name must
    /// allow for that.
    /// </summary>
    public interface IPerson
    {
        /// <summary>
        /// Имя
        /// </summary>
        string Name { get;  }

        /// <summary>
        /// Фамилия
        /// </summary>
        string LastName { get;  }

        /// <summary>
        /// Отчество может быть пустым
        /// </summary>
        string Patronymic { get;  }

        /// <summary>
        /// Получить полное имя
        /// </summary>
        /// <returns></returns>
        string GetFullName();
    }
}
