/*
 * Declares an empty marker attribute that can be applied only to methods.
 */
using System;

namespace PFR_EmplHistoryView.Annotations
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorWriteLiteralMethodAttribute : Attribute { }
}
