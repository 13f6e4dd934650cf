/*
 * Translates a pair of codes into a name for a department. The constructor loads one file for Pfr
 * and keys each entry by its first two pipe-separated fields joined with "_". GetValue rebuilds
 * that key, returns the matching name, and falls back to the first code when the department or the
 * pair is not found.
 */
using Common.Interfaces.MkDictionary;
using Common.MkHandler.DictionaryReader.Models;
using Config.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalneTro.Abstractions.Abstract;
using System.IO;
using Common.MkHandler.DictionaryReader;
using Common.Interfaces;

namespace Common.MkHandler.DictionaryReader.Ex
{
    internal class MkDictionaryEx : IMkDictionaryEx
    {
        #region Fields

        protected IDictionary<DepartmentType, Dictionary<string, MkDictionaryDataEx>> Values;
        protected string PathToDictionary;

        #endregion

        #region Constructors

        public MkDictionaryEx(IWebAppConfig webAppConfig)
        {
            // Built the same way as in MkDictionaryReaderBase, but it stores MkDictionaryDataEx
            // entries that carry a second code.
            Values = new Dictionary<DepartmentType, Dictionary<string, MkDictionaryDataEx>>();
            PathToDictionary = Path.Combine(webAppConfig.FoldersSettings.PathToRootRefDir, "Dictionary");

            // коды периодов для отчетностей ПФР
            AddToDictionary(ZalneTro.Departments.DepartmentType.Pfr, "period_efs.txt");
        }

        protected void AddToDictionary(DepartmentType departmentType, string file)
        {
            Values.Add(departmentType, GetDictionary(Path.Combine(PathToDictionary, file)));
        }

        private Dictionary<string, MkDictionaryDataEx> GetDictionary(string pathToFile)
        {
            Dictionary<string, MkDictionaryDataEx> data = new Dictionary<string, MkDictionaryDataEx>();
            foreach (string line in File.ReadLines(pathToFile, Encoding.GetEncoding(1251)))
            {
                string[] values = line.Split('|').ToArray();
                // Each line needs at least three fields. For example, "21|3|Name" is stored under
                // the key "21_3" with Id "21", Id2 "3" and Name "Name".
                if (values.Length < 3)
                {
                    continue;
                }
                
                // Two lines that join to the same key, such as "a_b|c" and "a|b_c", make Add
                // throw.
                data.Add(values[0] + "_" + values[1], new MkDictionaryDataEx() { Id = values[0], Id2 = values[1], Name = values[2] });
            }

            return data;
        }

        /// <summary>
        /// On a miss this returns key and not key2, so an unknown pair gives back the first code
        /// unchanged.
        /// </summary>
        public string GetValue(DepartmentType department, string key, string key2)
        {
            if (!Values.ContainsKey(department))
            {
                return key;
            }

            var values = Values[department];
            if (!values.ContainsKey(key + "_" + key2))
            {
                return key;
            }

            return values[key + "_" + key2].Name;
        }

        #endregion
    }
}
