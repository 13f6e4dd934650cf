/*
 * Opens a compiled help file under the configured reference root's "Help" folder at a given topic,
 * after adding default extensions to bare names.
 */
using System.Windows.Forms;
using Config.Interfaces;

namespace Common.View.ChmHelper
{
    public  class ChmHelper
    {
        public static void Open(IWebAppConfig webAppConfig, string fileName, string topic = null, Control parent = null)
        {
            // A name without an extension, such as "Manual", becomes "Manual.chm". Null or empty
            // names pass through unchanged.
            if (!string.IsNullOrEmpty(fileName) && !System.IO.Path.HasExtension(fileName))
            {
                fileName += ".chm";
            }

            if (!string.IsNullOrEmpty(topic) && !System.IO.Path.HasExtension(topic))
            {
                topic += ".htm";
            }

            var pathToHelpFolder = webAppConfig.FoldersSettings.PathToRootRefDir;
            
            var path = System.IO.Path.Combine(pathToHelpFolder, "Help", fileName);

            Help.ShowHelp(parent, path, HelpNavigator.Topic, topic);
        }
        
        
    }
}
