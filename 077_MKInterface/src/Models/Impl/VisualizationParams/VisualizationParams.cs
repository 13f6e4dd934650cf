/*
 * Settable IVisualizationParams whose Keys maps each name to a list of strings.
 */
using System.Collections.Generic;

namespace MK.Interface.Models.Impl.VisualizationParams
{
    public class VisualizationParams : IVisualizationParams
    {
        public Dictionary<string, List<string>> Keys { get; set; }
    }
}
