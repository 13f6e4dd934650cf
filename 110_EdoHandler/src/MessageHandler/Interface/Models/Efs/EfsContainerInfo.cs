/*
 * Plain data holder grouping a main file path, a box name, an Rns value and a save path for one
 * container.
 */
namespace EdoHandler.MessageHandler.Interface.Models.Efs
{
    public class EfsContainerInfo
    {
        public string MainFilePath { get; set; }
        public string BoxName { get; set; }
        public string Rns { get; set; }
        public string SavePath { get; set; }
    }
}
