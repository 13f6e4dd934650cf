/*
 * Marker attribute with no members; any effect comes from code that reads it.
 */
using System;

namespace Router.Shared.Attributes
{
    public class WebViewIgnoreRoute : Attribute
    {
    }
}
