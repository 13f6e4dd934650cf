/*
 * Pairs a Stream with a name in one mutable object.
 */
using System.IO;

namespace ZalneTro.Abstractions.Models
{
    public class StreamWithName
    {
        public string Name { get; set; }
        
        public Stream Stream { get; set; }
    }
}
