using System;

namespace CommonModel.ChatUser
{
    /// <summary>
    /// Serializable so it can be written to local storage and read back; Upass is kept as given.
    /// </summary>
    [Serializable]
    public class SaveUser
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
        ///记住密码？自动登录？
        /// </summary>
        public Boolean Remember { get; set; }
    }
}
