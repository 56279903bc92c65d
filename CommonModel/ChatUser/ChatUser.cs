using System;
using System.Collections.Generic;
using CommonModel.Common;
using MongoDB.Bson;

namespace CommonModel.ChatUser
{
    /// <summary>
    ///     子用户
    /// </summary>
    public class ChatUser : BaseModel
    {
        /// <summary>
        ///     登录账号
        /// </summary>
        public string Uname { get; set; }

        /// <summary>
        ///     用户密码
        /// </summary>
        public string Upass { get; set; }

        /// <summary>
        ///  母用户
        /// </summary>
        public string MainUser { get; set; }

        /// <summary>
        /// 在线用户生成的随机客户端guid 防止重复登录
        /// </summary>
        public string LoginGuid { get; set; }

        /// <summary>
        ///     经办人
        /// </summary>
        public string AgentUser { get; set; }

        /// <summary>
        ///     销售价格
        /// </summary>
        public int Price { get; set; }

        /// <summary>
        ///     授权开始日期 此次授权的开始时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        ///     授权到期日期 此时间过期无法登陆
        /// </summary>
        public DateTime OverTime { get; set; }

        /// <summary>
        ///     用户姓名 注册用户的姓名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        ///     用户电话 注册用户的联系电话
        /// </summary>
        public string UserPhone { get; set; }

        /// <summary>
        ///     用户qq 注册用户的QQ
        /// </summary>
        public string Userqq { get; set; }

        /// <summary>
        ///     用户地址 注册用户的地址
        /// </summary>
        public string UserAddress { get; set; }

        /// <summary>
        ///     用户备注 此用户授权点的备注
        /// </summary>
        public string UserNote { get; set; }

        /// <summary>
        ///     登录次数 被登录的次数
        /// </summary>
        public int LoginCount { get; set; }

        /// <summary>
        ///     授权最后登录时间 注册用户及时间
        /// </summary>
        public DateTime LastLoginTime { get; set; }

        /// <summary>
        ///     授权续费次数 本编号的续费次数
        /// </summary>
        public int ReviewCount { get; set; }

        /// <summary>
        ///     授权功能的权限集
        /// </summary>
        public List<string> Actions { get; set; }

        /// <summary>
        ///     多厂商数据隔离的标识
        /// </summary>
        public ObjectId OemId { get; set; }

        /// <summary>
        /// 子账户个数
        /// </summary>
        public int SonCount { get; set; }

        /// <summary>
        /// 微信个数
        /// </summary>
        public int WeChatCount { get; set; }
    }
}
