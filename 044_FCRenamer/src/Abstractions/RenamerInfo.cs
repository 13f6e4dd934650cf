namespace FCRenamer.Abstractions
{
    /// <summary>
    /// Plain input carrier for Rename; every field is a string and stays null unless the caller
    /// sets it.
    /// </summary>
    public class RenamerInfo
    {
        public string Surname { get; set; } // Фамилия 
        public string Name { get; set; } // Имя
        public string Patronymic { get; set; } // Отчество 
        public string INN { get; set; } // ИНН 
        public string KPP { get; set; } // КПП юридического лица 
        public string OrganizationName { get; set; } // Название организации юридического лица 
        public string DataPOA { get; set; } // Данные доверенности
        public string FileName { get; set; } // Имя файла
        public string UPFR { get; set; } // Регистрационный номер страхователя в ПФР
    }
}
