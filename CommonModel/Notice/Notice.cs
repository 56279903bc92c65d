namespace CommonModel.Notice
{
    /// <summary>
    /// Plain push payload with no identity of its own, so it inherits nothing from BaseModel and is
    /// not stored with an _id.
    /// </summary>
    public class Notice
    {
        /// <summary>
        /// 推送至该设备
        /// </summary>
        public string PhoneKey { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }
    }
}
