using System;
using MongoDB.Bson;

namespace CommonModel.Common
{
    /// <summary>
    /// _id matches the document database key name, so derived models map their key without extra
    /// configuration; a default ObjectId is the all-zero value until one is assigned.
    /// </summary>
    [Serializable]
    public class BaseModel
    {
        /// <summary>
        /// 编号
        /// </summary>
        public ObjectId _id { get; set; }

        /// <summary>
        /// 显示名称 便于区分
        /// </summary>
        public string Name { get; set; }  
    }
}
