using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace FCRenamer
{
    public class XTextDocument
    {
        private XDocument Data;

        public XTextDocument()
        {
            Data = new XDocument();
        }
        /// <summary>
        /// Builds an independent deep copy of the other document.
        /// </summary>
        public XTextDocument(XTextDocument other)
        {
            Data = new XDocument(other.Data);
        }
        private XTextDocument(XElement Root)
        {
            Data = new XDocument(Root);
        }
        public XElement Root
        {
            get { return Data.Root; }
        }

        /// <summary>
        /// Lines map one to one, in order, to elements; Split only supplies the text before the
        /// first colon as the element name.
        /// </summary>
        private static XElement process_nodes(string[] Items)
        {
            XElement Nodes = new XElement("document");

            Nodes.Add(Items.Select(w => new { entireValue = w, Split = w.Split(new char[] { ':' }) })
                .Select(w => new { entireValue = w.entireValue, key = w.Split[0] })
                .Select(w => {
                    switch (w.entireValue)
                    {
                        case "@@@":
                            return new XElement("end_frag");
                        case "###":
                            return new XElement("end_block");
                        case "===":
                            return new XElement("end_file");
                        default:
                            // The key must be a valid XML name, or the XElement constructor
                            // throws; a key containing a space, for example, fails.
                            XElement tmp = new XElement(w.key);
                            // The value keeps everything after the first colon, so "A:b:c" gives
                            // <A value="b:c"/>; a line with no colon, including an empty line,
                            // makes Substring throw.
                            tmp.SetAttributeValue("value", w.entireValue.Substring(w.key.Length + 1));
                            return tmp;
                    }
                })
                .ToArray());

            return Nodes;
        }
        /// <summary>
        /// Reverses process_nodes: marker elements turn back into their lines and any other element
        /// into name:value, so &lt;A value="b:c"/&gt; yields "A:b:c".
        /// </summary>
        private static string[] unprocess_nodes(XElement Nodes)
        {
            List<string> res = new List<string>();

            res.AddRange(Nodes.Elements().Select(xel =>
            {
                string value;

                try
                {
                    value = xel.Name.LocalName;

                    switch(value)
                    {
                        case "end_frag":
                            value = "@@@";
                            break;
                        case "end_block":
                            value = "###";
                            break;
                        case "end_file":
                            value = "===";
                            break;
                        default:
                            value = xel.Name.LocalName + ":" + xel.Attribute("value").Value;
                            break;
                    }
                }
                catch
                {
                    // An element without a value attribute becomes an empty line instead of
                    // failing the save.
                    value = "";
                }

                return value;
            }));



            return res.ToArray();
        }


        public static XTextDocument Load(string uri)
        {
            return new XTextDocument(process_nodes(Delimon.Win32.IO.File.ReadAllLines(uri, Encoding.GetEncoding(866))));
        }
        public static XTextDocument Load(Stream stream)
        {
            List<string> lines = new List<string>();

            // Disposing the reader also closes the stream passed in.
            using (var sr = new StreamReader(stream, Encoding.GetEncoding(866)))
            {
                string line;
                while((line = sr.ReadLine()) != null)
                {
                    lines.Add(line);
                }
            }

            return new XTextDocument(process_nodes(lines.ToArray()));
        }

        public void Save(string fileName)
        {
            Delimon.Win32.IO.File.WriteAllLines(fileName, unprocess_nodes(Root), Encoding.GetEncoding(866));
        }
        /// <summary>
        /// The writer is never disposed, so the stream stays open for the caller; flushing after
        /// each line pushes every line into the stream.
        /// </summary>
        public void Save(Stream stream)
        {
            StreamWriter sw = new StreamWriter(stream, Encoding.GetEncoding(866));

            foreach(string line in unprocess_nodes(Root))
            {
                sw.WriteLine(line);
                sw.Flush();
            }
        }
    }
}
