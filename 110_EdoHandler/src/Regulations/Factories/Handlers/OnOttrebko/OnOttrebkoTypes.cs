using System.Xml.Serialization;

// The types of the answer format that the classes beside this file name and nothing in the code
// reads; only their names are known, so they carry no members.
namespace EdoHandler.Regulations.Factories.Handlers.OnOttrebko
{
    public class ФИОТип
    {
    }

    public class БанкКартТип
    {
    }

    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛАккредитив
    {
    }

    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛБанкГарант
    {
    }

    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛВалютОпер
    {
    }

    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛВексл
    {
    }

    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛХозДеятБанк
    {
    }

    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛДепозит
    {
    }

    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛИнкасс
    {
    }

    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛПлатДок
    {
    }

    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛБанкКлиент
    {
    }

    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛПровКоопер
    {
    }

    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛКредитДог
    {
    }

    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛДокСчетЮЛ
    {
    }

    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛЭквайринг
    {
    }

    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛБенефиц
    {
    }

    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛИнДокКлнт
    {
    }

    [XmlType(AnonymousType = true)]
    public enum УдЛичнФЛТипКодВидДок
    {
    }

    [XmlType(AnonymousType = true)]
    public enum ИнфДокНеПредТипКодПричНеПред
    {
    }

    [XmlType(AnonymousType = true)]
    public enum ФайлДокументИстребДокДокФЛПризнДок
    {
    }

    [XmlType(AnonymousType = true)]
    public enum ФайлДокументИстребДокДокЮЛПризнДок
    {
    }

    [XmlType(AnonymousType = true)]
    public enum ФайлДокументИстребДокДокФЛДокСчетФЛВидДокСчетФЛ
    {
    }

    [XmlType(AnonymousType = true)]
    public enum ФайлДокументИстребДокДокФЛИИСВидДокИИС
    {
    }

    [XmlType(AnonymousType = true)]
    public enum ФайлДокументИстребДокДокФЛКредДосьеВидДокКредДос
    {
    }

    [XmlType(AnonymousType = true)]
    public enum ФайлДокументИстребДокДокФЛИнДокФЛВидДокИнФЛ
    {
    }

    [XmlType(AnonymousType = true)]
    public enum ФайлДокументИстребДокДокФЛИнфМобБанкВидДокМобБанк
    {
    }

    [XmlType(AnonymousType = true)]
    public enum ФайлДокументИстребДокДокФЛДокИнфБенефВидДокБенеф
    {
    }
}
