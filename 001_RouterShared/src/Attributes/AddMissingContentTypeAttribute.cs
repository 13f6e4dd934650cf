/*
 * Acts as a resource filter that runs before model binding and sets the request's Content-Type
 * header to application/json, replacing any existing value, and does nothing after the resource
 * runs.
 */
using System;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Primitives;

namespace Router.Shared.Attributes
{
    public class AddMissingContentTypeAttribute : Attribute, IResourceFilter
    {
        public void OnResourceExecuting(ResourceExecutingContext context)
        {
            context.HttpContext.Request.Headers["Content-Type"] = new StringValues("application/json");
        }

        public void OnResourceExecuted(ResourceExecutedContext context)
        {
        }
    }
}
