using System;

namespace Common.View.Models
{
    /// <summary>
    /// Родительское окно хоста, положение и размер страницы в нем.
    /// </summary>
    public class PageProperty
    {
        public IntPtr ParentHandle { get; set; }

        public int PositionX { get; set; }

        public int PositionY { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
