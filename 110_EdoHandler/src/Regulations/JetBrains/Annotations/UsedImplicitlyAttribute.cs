using System;

namespace EdoHandler.Regulations.JetBrains.Annotations
{
    /// <summary>
    /// Marks a class that is only created by the container, so that nothing in the code names it.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }
}
