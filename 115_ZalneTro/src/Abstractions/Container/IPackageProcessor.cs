/*
 * Reads a department's package description from an XmlReader into a package object; one overload
 * also fills a list of documents. Department tells which department the processor serves.
 */
using System.Collections.Generic;
using System.Xml;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Abstractions.Container
{
    /// <summary>
    ///     Чтение описания пакета ведомства
    /// </summary>
    public interface IPackageProcessor
    {
        DepartmentType Department { get; }

        void Load(XmlReader packageDescReader, IPackage package, IList<IDocument> documents);

        void Load(XmlReader packageDescReader, IPackage package);
    }
}
