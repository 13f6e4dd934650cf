/*
 * Implements the host's parameter interfaces with plain settable properties, and adds a helper
 * that writes the operator XML file. One Organization type serves both the single and the mass
 * interfaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DossierInterfaces;
using PFR_EmplHistoryInterfaces;

namespace Dialogs.Tests
{
    /// <summary>
    /// What the host hands to the dialogs, and the operator file it keeps beside its executable.
    /// </summary>
    internal class Person : IFio
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Patronymic { get; set; }
    }

    internal class Organization : IOrganizationParametrs, IOrganizationParametrsMass
    {
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string Snils { get; set; }
        public string ShortCompanyName { get; set; }
        public string FullCompanyName { get; set; }
        public string MailingAddress { get; set; }
        public IFio Fio { get; set; }
        public string Rns { get; set; }
        public string Password { get; set; }
        public IEnumerable<string> RnsList { get; set; }
        /// <summary>
        /// Explicit implementation: the mass interface's Rns is a sequence while the single
        /// interface's Rns is a string, so both cannot be public. The mass one reads RnsList.
        /// </summary>
        IEnumerable<string> IOrganizationParametrsMass.Rns => RnsList;
    }

    internal class StartupParametrs : IStartupParametrs, IStartupParametrsMass
    {
        public IOrganizationParametrs OrganizationParametrs { get; set; }
        public string PathToExportDirectory { get; set; }
        public IEnumerable<IOrganizationParametrsMass> OrganizationsParametrs { get; set; }
        public Action<string, IAuthByLoginParam> Callback { get; set; }
    }

    internal static class OperatorFile
    {
        /// <summary>
        /// The operator record the dialogs read. The tests expect its regNumber in the operator
        /// element of each request they build.
        /// </summary>
        public const string Xml = "<PFROperator><regNumber>087-001-000001</regNumber><NameShort>ООО \"Оператор\"</NameShort>" +
                                  "<Inn>7700000001</Inn><Kpp>770001001</Kpp></PFROperator>";

        public static string Write(string directory)
        {
            // The file name is fixed, and File.WriteAllText overwrites any existing file with that
            // name.
            var path = Path.Combine(directory, "OperatorInfo.xml");
            File.WriteAllText(path, Xml);
            return path;
        }
    }
}
