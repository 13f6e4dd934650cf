/*
 * Declares an empty marker attribute that can be applied only to parameters.
 */
using System;

namespace PFR_EmplHistoryView.Annotations
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class RazorWriteMethodParameterAttribute : Attribute { }
}
