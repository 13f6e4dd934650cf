/*
 * Pairs an enum value with the interface type TChooseTypeInterface and, when given, a concrete
 * type that must be assignable to it.
 */
using System;

namespace ZalneTro.Helpers.Abstractions.Choosers
{
    public class Chooser<TEnum, TChooseTypeInterface> where TEnum : Enum where TChooseTypeInterface: class
    {
        public Chooser(TEnum type)
        {
            Type = type;
            ChooseTypeInterface = typeof(TChooseTypeInterface);
        }

        public Chooser(TEnum type, Type chooseType) : this(type)
        {
            // A chooseType that is null or not assignable to TChooseTypeInterface throws
            // ArgumentException; the one-argument constructor leaves ChooseType null.
            if (!ChooseTypeInterface.IsAssignableFrom(chooseType))
                throw new ArgumentException();
            ChooseType = chooseType;
        }

        public TEnum Type { get; }
        
        public Type ChooseType { get; }

        public Type ChooseTypeInterface { get; }
    }
}
