using CommonModel.Common;

namespace CommonModel.ChatUser
{
    /// <summary>
    ///   核心用户
    /// </summary>
    public class ApplyUser : BaseModel
    {
        /// <summary>
        /// 登录账号 唯一登录标识
        /// </summary>
        public string Uname { get; set; }

        /// <summary>
        /// 用户密码
        /// </summary>
        public string Upass { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string Uphone { get; set; }
    }
}
