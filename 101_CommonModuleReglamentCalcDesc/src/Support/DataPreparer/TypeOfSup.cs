using System;
using CommonModule.Interfaces.PackageDesc.Common;
using CommonModule.Reglament.CalcDesc.Support;
using Helper.Static;
using MessageBroker.Messages.Dto.PackageDesc.Common;

namespace CommonModule.Reglament.CalcDesc.Support.DataPreparer
{
    /// <summary>
    /// Builds a TypeOf from a name and a code, filling in whichever is missing from TEnum.
    /// </summary>
    public static class TypeOfSup
    {
        /// <summary>
        /// Временный метод для создания объекта TypeOf по значениям стрингового типа и числу.
        /// Данный метод будет убран после переделки моделей объектов.
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="stringValue"></param>
        /// <param name="codeValue"></param>
        /// <returns></returns>
        public static ITypeOf GetTypeOfByValues<TEnum>(string stringValue, int codeValue) where TEnum : Enum
        {
            // A code of 0 counts as absent. With both the name and the code present, both are used
            // as given.
            if (!string.IsNullOrEmpty(stringValue) && (codeValue!=0))
            {
                return new TypeOf()
                {
                    Type = stringValue,
                    TypeInCode = codeValue
                };
            }
            else
            {
                var typeResult = new TypeOf();

                // With no code, the name is required. The code is then looked up from the name.
                if (codeValue==0)
                {
                    //Когда код не определен, мы должны по обязательству знать
                    //Какое именно значение строки нам содержится.
                    //В противном случае будет исключение!
                    if (string.IsNullOrEmpty(stringValue))
                        throw new Exception("Не возможно определить тип транзакции!");

                    if (!string.IsNullOrEmpty(stringValue))
                    {
                        typeResult.Type = stringValue;
                        typeResult.TypeInCode = EnumSupport.GetCodeOfTypeFromInt<TEnum>(stringValue);
                    }
                }


                // With a code but no name, the name is looked up from the code. Example: (null, 5)
                // takes its name from member 5 of TEnum.
                if ((codeValue!=0) && string.IsNullOrEmpty(stringValue))
                {
                    typeResult.Type = EnumSupport.GetCodeOfTypeStr<TEnum>(codeValue);
                    typeResult.TypeInCode = codeValue;
                }

                return typeResult;
            }
        }
    }
}
