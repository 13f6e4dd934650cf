namespace MitaTro.Contracts.Base
{
    /// <summary>
    /// System errors use 0 to 2 and business errors start at 10; Default is 0, the value of an
    /// unset field.
    /// </summary>
    public enum CloudStorageErrors
    {
        #region 系统错误
        /// <summary>
        /// 默认错误
        /// </summary>
        Default = 0,


        /// <summary>
        /// 内部服务器错误
        /// </summary>

        InternalServerError = 1,

        /// <summary>
        /// 错误的授权请求
        /// </summary>
        BadAuthRequest = 2,

        #endregion

        #region 业务错误

        /// <summary>
        /// 错误的输入数据
        /// </summary>
        BadInputData = 10,

        /// <summary>
        /// 错误的id
        /// </summary>
        BadInputId = 11,

        /// <summary>
        /// ContentId找不到内容
        /// </summary>

        ContenNotFound = 12

        #endregion
    }
}
