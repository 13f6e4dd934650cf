using ApiContract.Common.Model;

namespace MitaTro.Contracts.Resp
{
    /// <summary>
    /// CheckContent返回值
    /// </summary>
    public class ContentInfoResponse : ResponseBase
    {
        /// <summary>
        /// 内容名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 内容Hash值
        /// </summary>
        public string Hash { get; set; }

        /// <summary>
        /// 文件原始大小
        /// </summary>
        public long OriginalSize { get; set; }

        /// <summary>
        /// 压缩后大小
        /// </summary>
        public long CompressSize { get; set; }

        /// <summary>
        /// 类型 比如image/jpeg;文档：application/msword;
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// 文件是否存在
        /// </summary>
        public bool IsExist { get; set; }
    }
}
