/*
 * Serializes a stat object to a stream, using the type it is given to serialize it as.
 */
using StatService.Net.Interfaces.StatItemsPart;
using System;
using System.IO;

namespace StatService.Net.Interfaces.Support
{
    public interface IStatSerializationHelper
    {
        Stream SerializeStatInfo (IStatCommonObject statCommonObject, Type typeOfObject);
    }
}
