/*
 * Holds a person's last name, first name and patronymic as strings.
 */
namespace EdoHandler.MessageHandler.Models
{
    public class Employee
    {
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Patronymic { get; set; }
    }
}
