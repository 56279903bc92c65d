using System;
using CommonModel.Common;
using MongoDB.Bson;

namespace CommonModel.CtrlGroup
{
    /// <summary>
    /// GroupId is a non-nullable ObjectId, so a phone with no group holds ObjectId.Empty rather
    /// than null.
    /// </summary>
    [Serializable]
    public class PhoneModel : BaseModel
    {
        /// <summary>
        /// 狗编号 
        /// </summary>
        public string SuperDogId { get; set; }

        /// <summary>
        /// 序列号 设备序列号
        /// </summary>
        public String PhoneSn { get; set; }
        
        /// <summary>
        /// 所属分组的编号（可空）
        /// </summary>
        public ObjectId GroupId { get; set; }
    }
}
