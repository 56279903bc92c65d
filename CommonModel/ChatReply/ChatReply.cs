using CommonModel.Common;
using MongoDB.Bson;

namespace CommonModel.ChatReply
{
    /// <summary>
    ///     聊天规则
    /// </summary>
    public class ChatReply : BaseModel
    {
        /// <summary>
        /// 回复内容 可是是多行文本
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 分组授权对象
        /// </summary>
        public ObjectId GroupId { get; set; }

        /// <summary>
        /// 多平台数据隔离标识
        /// </summary>
        public ObjectId UserId { get; set; }
    }
}
