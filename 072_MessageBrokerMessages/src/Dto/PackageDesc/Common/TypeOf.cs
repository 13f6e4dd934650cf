/*
 * Small descriptors. SubjectDesc pairs an identifier with a type, and TypeOf pairs a numeric type
 * code with its type text.
 */
using CommonModule.Interfaces.PackageDesc.Common;

namespace MessageBroker.Messages.Dto.PackageDesc.Common
{
    public class SubjectDesc : ISubjectDesc
    {
        public string Identifier { get; set; }
        public string Type { get; set; }
        
    }

    public class TypeOf : ITypeOf
    {
        public int TypeInCode { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Values of 9 or less get a leading zero: 7 gives "07", and 12 gives "12".
        /// </summary>
        public string GetTypeInCodeLikeRegulation()
        {
            if (TypeInCode <= 9) return $"0{TypeInCode}";
            return TypeInCode.ToString();
        }

    }
}
