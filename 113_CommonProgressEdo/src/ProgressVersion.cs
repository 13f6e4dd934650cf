/*
 * Reads only the version field with System.Text.Json and ignores other fields.
 */
using System;

namespace Common.ProgressEdo
{
    public class ProgressVersion
    {
        [System.Text.Json.Serialization.JsonPropertyName("version")]
        public int Version { get; set; }
    }
}
