using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace EdoHandler.Regulations.Factories.Handlers.OnOttrebko
{
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class ИнфДокТип
    {

        private ИнфДокТипСвЛицах[] свЛицахField;

        private ИнфДокТипСвБанкКл[] свБанкКлField;

        private string имяФайлДокField;

        private string наимДокField;

        private string номДокField;

        private string датаИстрДокField;

        private string номДокОснField;

        private string датаДокОснField;

        private string номерСчField;

        private string кодВалField;

        private decimal сумДокField;

        private bool сумДокFieldSpecified;

        private string адрМНField;

        [XmlElement("СвЛицах")]
        public ИнфДокТипСвЛицах[] СвЛицах
        {
            get
            {
                return this.свЛицахField;
            }
            set
            {
                this.свЛицахField = value;
            }
        }

        [XmlElement("СвБанкКл")]
        public ИнфДокТипСвБанкКл[] СвБанкКл
        {
            get
            {
                return this.свБанкКлField;
            }
            set
            {
                this.свБанкКлField = value;
            }
        }

        [XmlAttribute()]
        public string ИмяФайлДок
        {
            get
            {
                return this.имяФайлДокField;
            }
            set
            {
                this.имяФайлДокField = value;
            }
        }

        [XmlAttribute()]
        public string НаимДок
        {
            get
            {
                return this.наимДокField;
            }
            set
            {
                this.наимДокField = value;
            }
        }

        [XmlAttribute()]
        public string НомДок
        {
            get
            {
                return this.номДокField;
            }
            set
            {
                this.номДокField = value;
            }
        }

        [XmlAttribute()]
        public string ДатаИстрДок
        {
            get
            {
                return this.датаИстрДокField;
            }
            set
            {
                this.датаИстрДокField = value;
            }
        }

        [XmlAttribute()]
        public string НомДокОсн
        {
            get
            {
                return this.номДокОснField;
            }
            set
            {
                this.номДокОснField = value;
            }
        }

        [XmlAttribute()]
        public string ДатаДокОсн
        {
            get
            {
                return this.датаДокОснField;
            }
            set
            {
                this.датаДокОснField = value;
            }
        }

        [XmlAttribute()]
        public string НомерСч
        {
            get
            {
                return this.номерСчField;
            }
            set
            {
                this.номерСчField = value;
            }
        }

        [XmlAttribute()]
        public string КодВал
        {
            get
            {
                return this.кодВалField;
            }
            set
            {
                this.кодВалField = value;
            }
        }

        [XmlAttribute()]
        public decimal СумДок
        {
            get
            {
                return this.сумДокField;
            }
            set
            {
                this.сумДокField = value;
            }
        }

        [XmlIgnore()]
        public bool СумДокSpecified
        {
            get
            {
                return this.сумДокFieldSpecified;
            }
            set
            {
                this.сумДокFieldSpecified = value;
            }
        }

        [XmlAttribute()]
        public string АдрМН
        {
            get
            {
                return this.адрМНField;
            }
            set
            {
                this.адрМНField = value;
            }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ИнфДокТипСвЛицах
    {

        private object itemField;

        [XmlElement("СвФЛ", typeof(ИнфДокТипСвЛицахСвФЛ))]
        [XmlElement("СвЮЛ", typeof(ИнфДокТипСвЛицахСвЮЛ))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ИнфДокТипСвЛицахСвФЛ
    {

        private string[] тлфField;

        private ФИОТип фИОField;

        private УдЛичнФЛТип свУдЛичнField;

        private string иННФЛField;

        private string оГРНИПField;

        private string адрТекстField;

        private string датаРождField;

        [XmlElement("Тлф")]
        public string[] Тлф
        {
            get
            {
                return this.тлфField;
            }
            set
            {
                this.тлфField = value;
            }
        }

        public ФИОТип ФИО
        {
            get
            {
                return this.фИОField;
            }
            set
            {
                this.фИОField = value;
            }
        }

        public УдЛичнФЛТип СвУдЛичн
        {
            get
            {
                return this.свУдЛичнField;
            }
            set
            {
                this.свУдЛичнField = value;
            }
        }

        [XmlAttribute()]
        public string ИННФЛ
        {
            get
            {
                return this.иННФЛField;
            }
            set
            {
                this.иННФЛField = value;
            }
        }

        [XmlAttribute()]
        public string ОГРНИП
        {
            get
            {
                return this.оГРНИПField;
            }
            set
            {
                this.оГРНИПField = value;
            }
        }

        [XmlAttribute()]
        public string АдрТекст
        {
            get
            {
                return this.адрТекстField;
            }
            set
            {
                this.адрТекстField = value;
            }
        }

        [XmlAttribute()]
        public string ДатаРожд
        {
            get
            {
                return this.датаРождField;
            }
            set
            {
                this.датаРождField = value;
            }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class УдЛичнФЛТип
    {

        private УдЛичнФЛТипКодВидДок кодВидДокField;

        private string серНомДокField;

        private string датаДокField;

        private string выдДокField;

        private string кодВыдДокField;

        [XmlAttribute()]
        public УдЛичнФЛТипКодВидДок КодВидДок
        {
            get
            {
                return this.кодВидДокField;
            }
            set
            {
                this.кодВидДокField = value;
            }
        }

        [XmlAttribute()]
        public string СерНомДок
        {
            get
            {
                return this.серНомДокField;
            }
            set
            {
                this.серНомДокField = value;
            }
        }

        [XmlAttribute()]
        public string ДатаДок
        {
            get
            {
                return this.датаДокField;
            }
            set
            {
                this.датаДокField = value;
            }
        }

        [XmlAttribute()]
        public string ВыдДок
        {
            get
            {
                return this.выдДокField;
            }
            set
            {
                this.выдДокField = value;
            }
        }

        [XmlAttribute()]
        public string КодВыдДок
        {
            get
            {
                return this.кодВыдДокField;
            }
            set
            {
                this.кодВыдДокField = value;
            }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ИнфДокТипСвЛицахСвЮЛ
    {

        private string[] тлфField;

        private string наимОргField;

        private string иННЮЛField;

        private string кППField;

        private string адрМНField;

        [XmlElement("Тлф")]
        public string[] Тлф
        {
            get
            {
                return this.тлфField;
            }
            set
            {
                this.тлфField = value;
            }
        }

        [XmlAttribute()]
        public string НаимОрг
        {
            get
            {
                return this.наимОргField;
            }
            set
            {
                this.наимОргField = value;
            }
        }

        [XmlAttribute()]
        public string ИННЮЛ
        {
            get
            {
                return this.иННЮЛField;
            }
            set
            {
                this.иННЮЛField = value;
            }
        }

        [XmlAttribute()]
        public string КПП
        {
            get
            {
                return this.кППField;
            }
            set
            {
                this.кППField = value;
            }
        }

        [XmlAttribute()]
        public string АдрМН
        {
            get
            {
                return this.адрМНField;
            }
            set
            {
                this.адрМНField = value;
            }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ИнфДокТипСвБанкКл
    {

        private string[] iPАдресField;

        private string[] mACАдресField;

        private string серНомField;

        private string номSIMField;

        private string тлфField;

        private string инойНомерField;

        [XmlElement("IPАдрес")]
        public string[] IPАдрес
        {
            get
            {
                return this.iPАдресField;
            }
            set
            {
                this.iPАдресField = value;
            }
        }

        [XmlElement("MACАдрес")]
        public string[] MACАдрес
        {
            get
            {
                return this.mACАдресField;
            }
            set
            {
                this.mACАдресField = value;
            }
        }

        [XmlAttribute()]
        public string СерНом
        {
            get
            {
                return this.серНомField;
            }
            set
            {
                this.серНомField = value;
            }
        }

        [XmlAttribute()]
        public string НомSIM
        {
            get
            {
                return this.номSIMField;
            }
            set
            {
                this.номSIMField = value;
            }
        }

        [XmlAttribute()]
        public string Тлф
        {
            get
            {
                return this.тлфField;
            }
            set
            {
                this.тлфField = value;
            }
        }

        [XmlAttribute()]
        public string ИнойНомер
        {
            get
            {
                return this.инойНомерField;
            }
            set
            {
                this.инойНомерField = value;
            }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class ИнфДокНеПредТип
    {

        private string опиПричНеПредField;

        private ИнфДокНеПредТипКодПричНеПред кодПричНеПредField;

        private string срокПредField;

        [XmlAttribute()]
        public string ОпиПричНеПред
        {
            get
            {
                return this.опиПричНеПредField;
            }
            set
            {
                this.опиПричНеПредField = value;
            }
        }

        [XmlAttribute()]
        public ИнфДокНеПредТипКодПричНеПред КодПричНеПред
        {
            get
            {
                return this.кодПричНеПредField;
            }
            set
            {
                this.кодПричНеПредField = value;
            }
        }

        [XmlAttribute()]
        public string СрокПред
        {
            get
            {
                return this.срокПредField;
            }
            set
            {
                this.срокПредField = value;
            }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class АдрРФТип
    {

        private string индексField;

        private string кодРегионField;

        private string районField;

        private string городField;

        private string населПунктField;

        private string улицаField;

        private string домField;

        private string корпусField;

        private string квартField;

        [XmlAttribute()]
        public string Индекс
        {
            get
            {
                return this.индексField;
            }
            set
            {
                this.индексField = value;
            }
        }

        [XmlAttribute()]
        public string КодРегион
        {
            get
            {
                return this.кодРегионField;
            }
            set
            {
                this.кодРегионField = value;
            }
        }

        [XmlAttribute()]
        public string Район
        {
            get
            {
                return this.районField;
            }
            set
            {
                this.районField = value;
            }
        }

        [XmlAttribute()]
        public string Город
        {
            get
            {
                return this.городField;
            }
            set
            {
                this.городField = value;
            }
        }

        [XmlAttribute()]
        public string НаселПункт
        {
            get
            {
                return this.населПунктField;
            }
            set
            {
                this.населПунктField = value;
            }
        }

        [XmlAttribute()]
        public string Улица
        {
            get
            {
                return this.улицаField;
            }
            set
            {
                this.улицаField = value;
            }
        }

        [XmlAttribute()]
        public string Дом
        {
            get
            {
                return this.домField;
            }
            set
            {
                this.домField = value;
            }
        }

        [XmlAttribute()]
        public string Корпус
        {
            get
            {
                return this.корпусField;
            }
            set
            {
                this.корпусField = value;
            }
        }

        [XmlAttribute()]
        public string Кварт
        {
            get
            {
                return this.квартField;
            }
            set
            {
                this.квартField = value;
            }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class СвНПТипНПФЛ
    {

        private ФИОТип фИОField;

        private УдЛичнФЛТип свУдЛичнField;

        private АдрРФТип адресField;

        private string иННФЛField;

        private string датаРождField;

        private string местоРождField;

        public ФИОТип ФИО
        {
            get
            {
                return this.фИОField;
            }
            set
            {
                this.фИОField = value;
            }
        }

        public УдЛичнФЛТип СвУдЛичн
        {
            get
            {
                return this.свУдЛичнField;
            }
            set
            {
                this.свУдЛичнField = value;
            }
        }

        public АдрРФТип Адрес
        {
            get
            {
                return this.адресField;
            }
            set
            {
                this.адресField = value;
            }
        }

        [XmlAttribute()]
        public string ИННФЛ
        {
            get
            {
                return this.иННФЛField;
            }
            set
            {
                this.иННФЛField = value;
            }
        }

        [XmlAttribute()]
        public string ДатаРожд
        {
            get
            {
                return this.датаРождField;
            }
            set
            {
                this.датаРождField = value;
            }
        }

        [XmlAttribute()]
        public string МестоРожд
        {
            get
            {
                return this.местоРождField;
            }
            set
            {
                this.местоРождField = value;
            }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class СвНПТипНПЮЛ
    {

        private string наимОргField;

        private string иННЮЛField;

        private string кППField;

        [XmlAttribute()]
        public string НаимОрг
        {
            get
            {
                return this.наимОргField;
            }
            set
            {
                this.наимОргField = value;
            }
        }

        [XmlAttribute()]
        public string ИННЮЛ
        {
            get
            {
                return this.иННЮЛField;
            }
            set
            {
                this.иННЮЛField = value;
            }
        }

        [XmlAttribute()]
        public string КПП
        {
            get
            {
                return this.кППField;
            }
            set
            {
                this.кППField = value;
            }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДок
    {

        private object[] itemsField;

        [XmlElement("ДокФЛ", typeof(ФайлДокументИстребДокДокФЛ))]
        [XmlElement("ДокЮЛ", typeof(ФайлДокументИстребДокДокЮЛ))]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокФЛ
    {

        private ФайлДокументИстребДокДокФЛДокСчетФЛ[] докСчетФЛField;

        private БанкКартТип[] банкКартField;

        private ФайлДокументИстребДокДокФЛИИС[] иИСField;

        private ФайлДокументИстребДокДокФЛКредДосье[] кредДосьеField;

        private ФайлДокументИстребДокДокФЛИнДокФЛ[] инДокФЛField;

        private ФайлДокументИстребДокДокФЛИнфМобБанк[] инфМобБанкField;

        private ФайлДокументИстребДокДокФЛДокИнфБенеф[] докИнфБенефField;

        private string порНомДокField;

        private ФайлДокументИстребДокДокФЛПризнДок признДокField;

        [XmlElement("ДокСчетФЛ")]
        public ФайлДокументИстребДокДокФЛДокСчетФЛ[] ДокСчетФЛ
        {
            get
            {
                return this.докСчетФЛField;
            }
            set
            {
                this.докСчетФЛField = value;
            }
        }

        [XmlElement("БанкКарт")]
        public БанкКартТип[] БанкКарт
        {
            get
            {
                return this.банкКартField;
            }
            set
            {
                this.банкКартField = value;
            }
        }

        [XmlElement("ИИС")]
        public ФайлДокументИстребДокДокФЛИИС[] ИИС
        {
            get
            {
                return this.иИСField;
            }
            set
            {
                this.иИСField = value;
            }
        }

        [XmlElement("КредДосье")]
        public ФайлДокументИстребДокДокФЛКредДосье[] КредДосье
        {
            get
            {
                return this.кредДосьеField;
            }
            set
            {
                this.кредДосьеField = value;
            }
        }

        [XmlElement("ИнДокФЛ")]
        public ФайлДокументИстребДокДокФЛИнДокФЛ[] ИнДокФЛ
        {
            get
            {
                return this.инДокФЛField;
            }
            set
            {
                this.инДокФЛField = value;
            }
        }

        [XmlElement("ИнфМобБанк")]
        public ФайлДокументИстребДокДокФЛИнфМобБанк[] ИнфМобБанк
        {
            get
            {
                return this.инфМобБанкField;
            }
            set
            {
                this.инфМобБанкField = value;
            }
        }

        [XmlElement("ДокИнфБенеф")]
        public ФайлДокументИстребДокДокФЛДокИнфБенеф[] ДокИнфБенеф
        {
            get
            {
                return this.докИнфБенефField;
            }
            set
            {
                this.докИнфБенефField = value;
            }
        }

        [XmlAttribute()]
        public string ПорНомДок
        {
            get
            {
                return this.порНомДокField;
            }
            set
            {
                this.порНомДокField = value;
            }
        }

        [XmlAttribute()]
        public ФайлДокументИстребДокДокФЛПризнДок ПризнДок
        {
            get
            {
                return this.признДокField;
            }
            set
            {
                this.признДокField = value;
            }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокФЛДокСчетФЛ
    {

        private object itemField;

        private ФайлДокументИстребДокДокФЛДокСчетФЛВидДокСчетФЛ видДокСчетФЛField;

        [XmlElement("ИнфДок", typeof(ИнфДокТип))]
        [XmlElement("ИнфДокНеПред", typeof(ИнфДокНеПредТип))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        [XmlAttribute()]
        public string ВидДокСчетФЛ { get; set; }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокФЛИИС
    {

        private object itemField;

        private ФайлДокументИстребДокДокФЛИИСВидДокИИС видДокИИСField;

        [XmlElement("ИнфДок", typeof(ИнфДокТип))]
        [XmlElement("ИнфДокНеПред", typeof(ИнфДокНеПредТип))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        [XmlAttribute()]
        public string ВидДокИИС { get; set; }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокФЛКредДосье
    {

        private object itemField;

        private ФайлДокументИстребДокДокФЛКредДосьеВидДокКредДос видДокКредДосField;

        [XmlElement("ИнфДок", typeof(ИнфДокТип))]
        [XmlElement("ИнфДокНеПред", typeof(ИнфДокНеПредТип))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        [XmlAttribute()]
        public string ВидДокКредДос { get; set; }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокФЛИнДокФЛ
    {

        private object itemField;

        private ФайлДокументИстребДокДокФЛИнДокФЛВидДокИнФЛ видДокИнФЛField;

        [XmlElement("ИнфДок", typeof(ИнфДокТип))]
        [XmlElement("ИнфДокНеПред", typeof(ИнфДокНеПредТип))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        [XmlAttribute()]
        public string ВидДокИнФЛ { get; set; }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокФЛИнфМобБанк
    {

        private object itemField;

        private ФайлДокументИстребДокДокФЛИнфМобБанкВидДокМобБанк видДокМобБанкField;

        [XmlElement("ИнфДок", typeof(ИнфДокТип))]
        [XmlElement("ИнфДокНеПред", typeof(ИнфДокНеПредТип))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        [XmlAttribute()]
        public string ВидДокМобБанк { get; set; }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокФЛДокИнфБенеф
    {

        private object itemField;

        private ФайлДокументИстребДокДокФЛДокИнфБенефВидДокБенеф видДокБенефField;

        [XmlElement("ИнфДок", typeof(ИнфДокТип))]
        [XmlElement("ИнфДокНеПред", typeof(ИнфДокНеПредТип))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        [XmlAttribute()]
        public string ВидДокБенеф { get; set; }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ФайлДокументИстребДокДокЮЛ
    {

        private ФайлДокументИстребДокДокЮЛАккредитив[] аккредитивField;

        private ФайлДокументИстребДокДокЮЛБанкГарант[] банкГарантField;

        private ФайлДокументИстребДокДокЮЛВалютОпер[] валютОперField;

        private ФайлДокументИстребДокДокЮЛВексл[] векслField;

        private ФайлДокументИстребДокДокЮЛХозДеятБанк[] хозДеятБанкField;

        private ФайлДокументИстребДокДокЮЛДепозит[] депозитField;

        private ФайлДокументИстребДокДокЮЛИнкасс[] инкассField;

        private ФайлДокументИстребДокДокЮЛПлатДок[] платДокField;

        private ФайлДокументИстребДокДокЮЛБанкКлиент[] банкКлиентField;

        private ФайлДокументИстребДокДокЮЛПровКоопер[] провКооперField;

        private ФайлДокументИстребДокДокЮЛКредитДог[] кредитДогField;

        private ФайлДокументИстребДокДокЮЛДокСчетЮЛ[] докСчетЮЛField;

        private БанкКартТип[] банкКартField;

        private ФайлДокументИстребДокДокЮЛЭквайринг[] эквайрингField;

        private ФайлДокументИстребДокДокЮЛБенефиц[] бенефицField;

        private ФайлДокументИстребДокДокЮЛИнДокКлнт[] инДокКлнтField;

        private string порНомДокField;

        private ФайлДокументИстребДокДокЮЛПризнДок признДокField;
        [XmlElement("Аккредитив")]
        public ФайлДокументИстребДокДокЮЛАккредитив[] Аккредитив
        {
            get
            {
                return this.аккредитивField;
            }
            set
            {
                this.аккредитивField = value;
            }
        }

        [XmlElement("БанкГарант")]
        public ФайлДокументИстребДокДокЮЛБанкГарант[] БанкГарант
        {
            get
            {
                return this.банкГарантField;
            }
            set
            {
                this.банкГарантField = value;
            }
        }

        [XmlElement("ВалютОпер")]
        public ФайлДокументИстребДокДокЮЛВалютОпер[] ВалютОпер
        {
            get
            {
                return this.валютОперField;
            }
            set
            {
                this.валютОперField = value;
            }
        }

        [XmlElement("Вексл")]
        public ФайлДокументИстребДокДокЮЛВексл[] Вексл
        {
            get
            {
                return this.векслField;
            }
            set
            {
                this.векслField = value;
            }
        }

        [XmlElement("ХозДеятБанк", IsNullable = true)]
        public ФайлДокументИстребДокДокЮЛХозДеятБанк[] ХозДеятБанк
        {
            get
            {
                return this.хозДеятБанкField;
            }
            set
            {
                this.хозДеятБанкField = value;
            }
        }

        [XmlElement("Депозит")]
        public ФайлДокументИстребДокДокЮЛДепозит[] Депозит
        {
            get
            {
                return this.депозитField;
            }
            set
            {
                this.депозитField = value;
            }
        }

        [XmlElement("Инкасс")]
        public ФайлДокументИстребДокДокЮЛИнкасс[] Инкасс
        {
            get
            {
                return this.инкассField;
            }
            set
            {
                this.инкассField = value;
            }
        }

        [XmlElement("ПлатДок")]
        public ФайлДокументИстребДокДокЮЛПлатДок[] ПлатДок
        {
            get
            {
                return this.платДокField;
            }
            set
            {
                this.платДокField = value;
            }
        }

        [XmlElement("БанкКлиент")]
        public ФайлДокументИстребДокДокЮЛБанкКлиент[] БанкКлиент
        {
            get
            {
                return this.банкКлиентField;
            }
            set
            {
                this.банкКлиентField = value;
            }
        }

        [XmlElement("ПровКоопер")]
        public ФайлДокументИстребДокДокЮЛПровКоопер[] ПровКоопер
        {
            get
            {
                return this.провКооперField;
            }
            set
            {
                this.провКооперField = value;
            }
        }

        [XmlElement("КредитДог")]
        public ФайлДокументИстребДокДокЮЛКредитДог[] КредитДог
        {
            get
            {
                return this.кредитДогField;
            }
            set
            {
                this.кредитДогField = value;
            }
        }

        [XmlElement("ДокСчетЮЛ")]
        public ФайлДокументИстребДокДокЮЛДокСчетЮЛ[] ДокСчетЮЛ
        {
            get
            {
                return this.докСчетЮЛField;
            }
            set
            {
                this.докСчетЮЛField = value;
            }
        }

        [XmlElement("БанкКарт")]
        public БанкКартТип[] БанкКарт
        {
            get
            {
                return this.банкКартField;
            }
            set
            {
                this.банкКартField = value;
            }
        }

        [XmlElement("Эквайринг")]
        public ФайлДокументИстребДокДокЮЛЭквайринг[] Эквайринг
        {
            get
            {
                return this.эквайрингField;
            }
            set
            {
                this.эквайрингField = value;
            }
        }

        [XmlElement("Бенефиц")]
        public ФайлДокументИстребДокДокЮЛБенефиц[] Бенефиц
        {
            get
            {
                return this.бенефицField;
            }
            set
            {
                this.бенефицField = value;
            }
        }

        [XmlElement("ИнДокКлнт")]
        public ФайлДокументИстребДокДокЮЛИнДокКлнт[] ИнДокКлнт
        {
            get
            {
                return this.инДокКлнтField;
            }
            set
            {
                this.инДокКлнтField = value;
            }
        }

        [XmlAttribute()]
        public string ПорНомДок
        {
            get
            {
                return this.порНомДокField;
            }
            set
            {
                this.порНомДокField = value;
            }
        }

        [XmlAttribute()]
        public ФайлДокументИстребДокДокЮЛПризнДок ПризнДок
        {
            get
            {
                return this.признДокField;
            }
            set
            {
                this.признДокField = value;
            }
        }
    }
}
