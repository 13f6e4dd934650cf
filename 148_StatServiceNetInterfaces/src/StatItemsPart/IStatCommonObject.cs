/*
 * Root collected object, which exposes only its version string.
 */
using System;

namespace StatService.Net.Interfaces.StatItemsPart
{
    public interface IStatCommonObject {
        
        string Version { get; }
    }
}
