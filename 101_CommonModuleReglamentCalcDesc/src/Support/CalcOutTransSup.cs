using System;
using CommonModule.Interfaces.CalcInfo.Support;
using Helper.Static;

namespace CommonModule.Reglament.CalcDesc.Support
{
    /// <summary>
    /// Finds the exit member of a transaction enum, meaning the single member whose IsOutTrans
    /// attribute is true.
    /// </summary>
    public static class CalcOutTransSup
    {
        /// <summary>
        /// Выдает очки выхода из схемы, параметры: 
        /// 1) [type]: Тип перечисления который должен быть проанализирован на маркер. 
        /// Перечисление можно пурировать собственным атрибутом, если значение которого являются истинным записываем 
        /// результат в переменную. Если атрибут есть сразу у несколько значений, или его наличие невыполнимо,
        /// выйти ничего не произойдет
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <returns></returns>
        public static int GetOuTransByType<TEnum>() where TEnum : Enum
        {
            //Начальная инициализация переменной состояния
            var answr = -1;

            //Флаг о том что ry стоит true был обнаружено в начале true или ложь
            var isOutTransFound = false;

            // Needs exactly one flagged member. Example: A=1 flagged and B=2 not gives 1. A and B
            // both flagged gives -1, and no flagged member also gives -1.
            foreach (TEnum value in Enum.GetValues(typeof(TEnum)))
            {
                //Атрибут существует у данного объекта
                var isOutTrans = EnumSupport.GetAttributeByType<IsOutTransAttribute, TEnum>(value);

                //Если ry true и значение равняется true
                if (isOutTrans.IsOutTrans)
                {
                    //Если ry true сразу то ryходом есть -1
                    if (isOutTransFound)
                        return -1;

                    //Все нормально сменяем флаг
                    isOutTransFound = true;
                    
                    //Потому что нам нужно знать числовой код нежели дескриптор
                    answr = Convert.ToInt32(value);
                }

            }
            return answr;
        }

        /// <summary>
        /// Same rule as the generic overload, but members without the attribute are skipped.
        /// </summary>
        public static int GetOuTransByType(Type enumType)
        {
            //Начальная инициализация переменной состояния
            var answr = -1;

            //Флаг о том что ry стоит true был обнаружено в начале true или ложь
            var isOutTransFound = false;

            // The (int) cast unboxes the parsed value, so enumType must have int as its underlying
            // type.
            foreach (string value in Enum.GetNames(enumType))
            {
                //Атрибут существует у данного объекта
                var isOutTrans = EnumSupport.GetAttributeByType<IsOutTransAttribute>(enumType, value);

                //Если ry true и значение равняется true
                if (!(isOutTrans is null) && isOutTrans.IsOutTrans)
                {
                    //Если ry true сразу то ryходом есть -1
                    if (isOutTransFound)
                        return -1;

                    //Все нормально сменяем флаг
                    isOutTransFound = true;

                    //Потому что нам нужно знать числовой код нежели дескриптор
                    answr = (int)Enum.Parse(enumType, value);
                }

            }
            return answr;
        }
    }
}
