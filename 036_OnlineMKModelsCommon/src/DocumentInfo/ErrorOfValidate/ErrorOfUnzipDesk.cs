/*
 * Collects unzip errors as pairs of code and text. AddNewError sets HasError, creates the list on
 * first use and stores the enum as its int, so ZipOperationFailed becomes -2.
 */
using System.Collections.Generic;

namespace OnlineMK.Models.Common.DocumentInfo.ErrorOfValidate
{
    public class ErrorOfUnzipDesk
    {
        public bool HasError { get; set; }

        public List<KeyValuePair<int, string>> ListOfErrorsInfo { get; set; }

        public void AddNewError(string text, Enum.CodeOfValidatorError code)
        {
            HasError = true;
            ListOfErrorsInfo ??= new List<KeyValuePair<int, string>>();
            ListOfErrorsInfo.Add(new KeyValuePair<int, string>((int) code, text));
        }
    }
}
