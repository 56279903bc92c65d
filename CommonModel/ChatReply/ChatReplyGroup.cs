using MongoDB.Bson;
using CommonModel.Common;

namespace CommonModel.ChatReply
{
    /// <summary>
    ///     问答组
    /// </summary>
    public class ChatReplyGroup : BaseModel
    {
        /// <summary>
        /// 多平台数据隔离标识
        /// </summary>
        public ObjectId UserId { get; set; }
    }
}
