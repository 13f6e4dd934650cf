/*
 * String keys naming transaction strategies: input and outgoing, each with a shown-to-user and a
 * not-shown variant, plus one for erroneous input.
 */
using System;

namespace CommonModule.Interfaces.Config
{
    public static class StrategyNameConfig
    {
        public static String InputTransWithShowUser = "inputWithShow";
        public static String OutTransWithShowUser = "outTransWithShow";
        public static String InputTransWithNotShowUser = "inputWithNotShowUser";
        public static String OutTransWithNotShowUser = "outWithNotShowUser";
        public static String ErrorInputTrans = "errorInputTrans"; 
    }
}
