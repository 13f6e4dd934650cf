using System.Reflection;
using System.Text;

namespace MitaTro.Contracts.Req
{
    /// <summary>
    /// 保存文档到存储文件夹
    /// </summary>
    public class SaveDocToStorageParams
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 内容Hash值
        /// </summary>
        public string Hash { get; set; }

        /// <summary>
        /// 内容大小
        /// </summary>
        public long OriginalSize { get; set; }

        /// <summary>
        /// 压缩后大小
        /// </summary>
        public long CompressSize { get; set; }

        /// <summary>
        /// 内容来源 -预留字段
        /// </summary>
        public string SourceOf { get; set; }

        /// <summary>
        /// 类型 比如image/jpeg;文档：application/msword;
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// 重写toString 方法返回详细信息
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            // Reflects over this type's public properties, so added properties show up
            // automatically; their order is not guaranteed.
            foreach (var pi in typeof(SaveDocToStorageParams).GetProperties())
            {
                // A null value prints as empty brackets, e.g. "SourceOf:[]".
                sb.Append(string.Format("{0}:[{1}]    ", pi.Name, pi.GetValue(this, null)));
            }

            // TrimEnd removes the four-space separator after the last entry.
            return sb.ToString().TrimEnd();
        }
    }
}
