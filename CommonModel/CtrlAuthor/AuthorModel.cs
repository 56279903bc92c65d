/*
 * Holds three shapes of authorization data. AuthorModel is the stored record: it binds a UserId to
 * a DogId and HardId, with a device count, sale details, a StartTime to OverTime window, login and
 * renewal counters, the permitted Actions list and an OemId. UserCommand carries the same kind of
 * fields in lowercase as a renewal request, with a Chinese display label on each property, and its
 * devicecount starts at 30 unless set. DogModel carries only the identifiers, a note and an IP.
 * The types differ between shapes: price is a nullable decimal against an int Price, and userid is
 * an int against a string UserId, so copying between them needs conversion.
 */
using System;
using System.Collections.Generic;
using CommonModel.Common;
using MongoDB.Bson;

namespace CommonModel.CtrlAuthor
{
    /// <summary>
    /// Serializable like its BaseModel parent, so the inherited _id and Name are serialized along
    /// with these fields.
    /// </summary>
    [Serializable]
    public class AuthorModel : BaseModel
    {
        /// <summary>
        /// 授权编号 也是用户登录账号
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 狗编号 
        /// </summary>
        public string DogId { get; set; }

        /// <summary>
        /// 硬盘编号
        /// </summary>
        public string HardId { get; set; }

        /// <summary>
        /// 授权数量
        /// </summary>
        public int DeviceCount { get; set; }
       
        /// <summary>
        /// 经办人
        /// </summary>
        public string AgentUser { get; set; }

        /// <summary>
        /// 销售价格
        /// </summary>
        public int Price { get; set; }

        /// <summary>
        /// 付款方式
        /// </summary>
        public string PaymentWay { get; set; }

        /// <summary>
        /// 授权开始日期 此次授权的开始时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 授权到期日期 此时间过期无法登陆
        /// </summary>
        public DateTime OverTime { get; set; }

        /// <summary>
        /// 用户姓名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 用户电话
        /// </summary>
        public string UserPhone { get; set; }

        /// <summary>
        /// 用户qq
        /// </summary>
        public string Userqq { get; set; }

        /// <summary>
        /// 用户地址
        /// </summary>
        public string UserAddress { get; set; }

        /// <summary>
        /// 用户备注
        /// </summary>
        public string UserNote { get; set; }

        /// <summary>
        /// 登录次数
        /// </summary>
        public int LoginCount { get; set; }

        /// <summary>
        /// 授权最后登录时间
        /// </summary>
        public DateTime LastLoginTime { get; set; }

        /// <summary>
        /// 授权续费次数
        /// </summary>
        public int ReviewCount { get; set; }
        
        /// <summary>
        /// 授权绑定账号 作为加区分标识
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// 授权功能的权限集
        /// </summary>
        public List<string> Actions { get; set; }

        /// <summary>
        /// 多厂商数据隔离的标识
        /// </summary>
        public ObjectId OemId { get; set; }
    }

    /// <summary>
    /// 续费授权所发送的模型
    /// </summary>
    public class UserCommand
    {

        /// <summary>
        /// The label matches the description of AuthorModel.UserId, which doubles as the login
        /// account.
        /// </summary>
        [System.ComponentModel.DisplayName("授权编号")]
        public string authid { get; set; }

        [System.ComponentModel.DisplayName("加密狗编号")]
        public string dogid { get; set; }

        [System.ComponentModel.DisplayName("硬盘编号")]
        public string harddriveid { get; set; }

        [System.ComponentModel.DisplayName("经办人")]
        public string agentuser { get; set; }

        /// <summary>
        /// Nullable, so a request can leave the price out; null stays distinct from a price of 0.
        /// </summary>
        [System.ComponentModel.DisplayName("销售价格")]
        public decimal? price { get; set; }

        [System.ComponentModel.DisplayName("付款方式")]
        public string paymentway { get; set; }

        /// <summary>
        /// Nullable, so an omitted date arrives as null instead of DateTime.MinValue, and the same
        /// holds for overtime.
        /// </summary>
        [System.ComponentModel.DisplayName("开始日期")]
        public DateTime? starttime { get; set; }

        [System.ComponentModel.DisplayName("到期日期")]
        public DateTime? overtime { get; set; }

        [System.ComponentModel.DisplayName("用户姓名")]
        public string username { get; set; }

        [System.ComponentModel.DisplayName("用户电话")]
        public string userphone { get; set; }

        [System.ComponentModel.DisplayName("用户qq")]
        public string userqq { get; set; }

        [System.ComponentModel.DisplayName("用户地址")]
        public string useraddress { get; set; }

        [System.ComponentModel.DisplayName("用户备注")]
        public string usernote { get; set; }

        /// <summary>
        /// The empty display name leaves this field without a label, as it does signature below.
        /// </summary>
        [System.ComponentModel.DisplayName("")]
        public string timestamp { get; set; }

        [System.ComponentModel.DisplayName("")]
        public string signature { get; set; }

        /// <summary>
        /// An int here, while the record's UserId is a string, so values must be converted when
        /// copied.
        /// </summary>
        [System.ComponentModel.DisplayName("用户编号")]
        public int userid { get; set; }

        /// <summary>
        /// 登录次数
        /// </summary>
        [System.ComponentModel.DisplayName("登录次数")]
        public int logintime { get; set; }

        /// <summary>
        /// 授权最后登录时间
        /// </summary>
        [System.ComponentModel.DisplayName("最后登录时间")]
        public DateTime lastlogintime { get; set; }

        /// <summary>
        /// 授权续费次数
        /// </summary>
        [System.ComponentModel.DisplayName("续费次数")]
        public int reviewtime { get; set; }

        /// <summary>
        /// 授权绑定账号 作为加区分标识
        /// </summary>
        [System.ComponentModel.DisplayName("绑定账号")]
        public string account { get; set; }

        /// <summary>
        /// 设备最大数量
        /// </summary>
        [System.ComponentModel.DisplayName("设备数量")]
        public int? devicecount { get; set; } = 30;

    }

    /// <summary>
    /// A lighter request shape with a renewal id, dog and disk numbers, a note and an IP, but no
    /// dates, prices or counters.
    /// </summary>
    public class DogModel
    {
        /// <summary>
        /// 续费授权编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 狗编号
        /// </summary>
        public string Dogid { get; set; }

        /// <summary>
        /// 硬盘号
        /// </summary>
        public string Hardid { get; set; }

        /// <summary>
        /// 用户备注
        /// </summary>
        public string UserNote { get; set; }

        /// <summary>
        /// IP
        /// </summary>
        public string Ip { get; set; }
    }
}
