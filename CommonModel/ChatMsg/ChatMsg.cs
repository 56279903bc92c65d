using System;
using MongoDB.Bson;

namespace CommonModel.ChatMsg
{
    /// <summary>
    /// Has its own _id rather than BaseModel, so it carries no Name. MsgId comes from the source
    /// system and is the field for removing duplicates; _id is only the local key. Send tells
    /// whether the message went out or came in. Uid links to the logged-in user, while Uin is the
    /// source system's per-session id.
    /// </summary>
    public class ChatMsg
    {
        /// <summary>
        /// 主键
        /// </summary>
        public ObjectId _id { get; set; }

        /// <summary>
        /// 原生消息的ID 描述：消息ID，便于各个系统之间交互过程中可以用于去重 类型：String(small)
        /// </summary>
        public string MsgId { get; set; }

        /// <summary>
        /// 消息类型 类型：SmallInt 备注：1文本消息6文件消息10系统消息49应该是卡片类消息(越来越不懂类型了) 47动画表情，自定义表情？
        /// </summary>
        public int MsgType { get; set; }

        /// <summary>
        /// 内容 描述：对应MsgType类型里的内容，如果是文本消息则为文本内容，如果是多媒体消息则为Media的ID类型：String(long)
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 信息产生时间 信息的创建时间
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// 本次登录id唯一 域名ID
        /// </summary>
        public long Uin { get; set; }

        /// <summary>
        /// 信息发送人id
        /// </summary>
        public string FromUserName { get; set; }

        /// <summary>
        /// 信息接收人id
        /// </summary>
        public string ToUserName { get; set; }

        /// <summary>
        /// 发送或者接受信息
        /// </summary>
        public bool Send { get; set; }

        /// <summary>
        /// 该登录用户id
        /// </summary>
        public ObjectId Uid { get; set; }
    }

    /// <summary>
    /// 公众账号信息
    /// </summary>
    public class AppInfo
    {
        /// <summary>
        /// 公众账户 
        /// </summary>
        public string AppID { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public int Type { get; set; }
    }
}
