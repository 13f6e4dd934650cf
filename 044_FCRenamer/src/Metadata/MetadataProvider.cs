/*
 * Facade over four metadata sources, all rooted at a Metadata folder beside the executing
 * assembly. The constructor builds every provider eagerly, so each metadata file is read once. A
 * load failure surfaces when this provider is created, except for the version file, which falls
 * back to a default. The public methods only delegate to the matching provider.
 */
using FCRenamer.Abstractions;
using FCRenamer.Abstractions.Internal.Metadata;
using FCRenamer.Abstractions.Internal.Metadata.FileNameFormats;
using FCRenamer.Abstractions.Internal.Metadata.KndRenamer;
using FCRenamer.Abstractions.Internal.Metadata.Replacement;
using FCRenamer.Abstractions.Internal.Metadata.VersionInfo;
using FCRenamer.Metadata.Replacement;
using Delimon.Win32.IO;
using System;
using System.Collections.Generic;
using FileNameFormats = FCRenamer.Metadata.FileNameFormats;
using KndRenamer = FCRenamer.Metadata.KndRenamer;
using VersionInfo = FCRenamer.Metadata.VersionInfo;

namespace FCRenamer.Metadata
{
    internal class MetadataProvider : IMetadataProvider
    {
        private readonly string _pathToMetaRoot;
        private readonly IVersionProvider _versionProvider;
        private readonly IReplacementDataProvider _replacementDataProvider;
        private readonly IFileNameFormatsProvider _fileNameFormatsProvider;
        private readonly IKndRenamerDataProvider _kndRenamerDataProvider;

        public string PathToRootMetaDir => _pathToMetaRoot;

        internal MetadataProvider()
        {
            // CodeBase is a URI; Uri.LocalPath turns it into a file system path whose directory is
            // the assembly's folder, so for an assembly in folder X, metadata is read from
            // X\Metadata.
            string root = Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            _pathToMetaRoot = Path.Combine(root, "Metadata");
            // _pathToMetaRoot must already be set here, because every provider receives it through
            // PathToRootMetaDir.
            _versionProvider = new VersionInfo.VersionProvider(PathToRootMetaDir);
            _replacementDataProvider = new ReplacementDataProvider(PathToRootMetaDir);
            _fileNameFormatsProvider = new FileNameFormats.FileNameFormatsProvider(PathToRootMetaDir);
            _kndRenamerDataProvider = new KndRenamer.KndRenamerDataProvider(PathToRootMetaDir);
        }

        public string GetCurrentVersion()
        {
            return _versionProvider.ActualVersion;
        }

        public List<ReplacementInfo> GetReplacerInfo(string knd, string version)
        {
            return _replacementDataProvider.GetReplacerInfo(knd, version);
        }

        public string GetFileNameFormat(string id)
        {
            return _fileNameFormatsProvider.GetFileNameFormat(id);
        }

        public Abstractions.KndRenamerList GetFormsThatNeedRequisites()
        {
            return _kndRenamerDataProvider.FormsThatNeedRequisites;
        }
    }
}
