using CommonModel.ChatMsg;
using CommonModel.Common;

namespace CommonModel.ChatUser
{
    /// <summary>
    ///     微信发送错误
    /// </summary>
    public class WeChatError : BaseModel
    {
        /// <summary>
        /// 发送消息(文本)对方有可能拉入黑名单尝试验证消息
        /// </summary>
        public WeChatMember WeChatMember { get; set; }

        /// <summary>
        /// 发送(文件)类型 直接不发
        /// </summary>
        public ChatMsg.ChatMsg ChatMsg { get; set; }
    }
}
