/*
 * Declares an empty marker attribute that can be applied only to properties.
 */
using System;

namespace PFR_EmplHistoryView.Annotations
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RazorLayoutAttribute : Attribute { }
}
