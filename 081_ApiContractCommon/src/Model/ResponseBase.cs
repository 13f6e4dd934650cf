namespace ApiContract.Common.Model
{
    /// <summary>
    /// 返回的数据的结构
    /// </summary>
    public class ResponseBase
    {
        /// <summary>
        /// 返回的Code，一般code==0时，为操作成功
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 错误的文本信息
        /// </summary>
        public string ErrMsg { get; set; }

        /// <summary>
        /// 错误的文本信息
        /// 前端显示的错误提示信息
        /// </summary>
        public string SupportErrorMsg { get; set; }

        /// <summary>
        /// Success result with Code 0; ErrMsg and SupportErrorMsg stay null, and each call builds a
        /// new instance.
        /// </summary>
        public static ResponseBase Ok()
        {
            return new ResponseBase { Code = 0 };
        }
    }
}
