/*
 * Loads pipe-separated text files into one code-to-name dictionary per department. Derived
 * constructors call AddToDictionary, which reads the named file from the "Dictionary" folder under
 * the configured root and stores the result. After construction, Values is only read.
 */
using System.IO;
using System.Linq;
using Config.Interfaces;
using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;

namespace Common.MkHandler.DictionaryReader.Base
{
    internal abstract class MkDictionaryReaderBase
    {
        #region Fields

        protected IDictionary<DepartmentType, Dictionary<string, MkDictionaryData>> Values;
        protected string PathToDictionary;

        #endregion

        #region Constructors

        protected MkDictionaryReaderBase(IWebAppConfig webAppConfig)
        {
            Values = new Dictionary<DepartmentType, Dictionary<string, MkDictionaryData>>();
            PathToDictionary = Path.Combine(webAppConfig.FoldersSettings.PathToRootRefDir, "Dictionary");
        }

        /// <summary>
        /// Each department can be added only once, because Values.Add throws on a second call for
        /// the same department.
        /// </summary>
        protected void AddToDictionary(DepartmentType departmentType, string file)
        {
            Values.Add(departmentType, GetDictionary(Path.Combine(PathToDictionary, file)));
        }

        #endregion

        #region Methods

        private Dictionary<string, MkDictionaryData> GetDictionary(string pathToFile)
        {
            Dictionary<string, MkDictionaryData> data = new Dictionary<string, MkDictionaryData>();
            foreach (string line in File.ReadLines(pathToFile, System.Text.Encoding.GetEncoding(1251)))
            {
                string[] values = line.Split('|').ToArray();
                // Lines with fewer than two fields are skipped, and fields after the second are
                // ignored, so "01|Name|x" gives Id "01" and Name "Name".
                if (values.Length < 2)
                {
                    continue;
                }

                // A repeated first field makes Add throw, which aborts the whole load.
                data.Add(values[0], new MkDictionaryData() { Id = values[0], Name = values[1] });
            }

            return data;
        }

        #endregion
    }
}
