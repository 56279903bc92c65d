namespace CommonModel.CtrlApply
{    
    /// <summary>
    /// DogId is documented as the application number here, not the key number used in AuthorModel.
    /// </summary>
    public class ApplyModel
    {
        /// <summary>
        /// 申请编号
        /// </summary>
        public string DogId { get; set; }

        /// <summary>
        /// 硬盘编号
        /// </summary>
        public string HardId { get; set; }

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
