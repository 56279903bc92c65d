using System;

namespace CommonModel.Common
{
    /// <summary>
    /// Every field is a string with no check, so path and source are taken exactly as supplied.
    /// </summary>
    [Serializable]
    public class SoftModel
    {
        /// <summary>
        /// 软件编号
        /// </summary>
        public string SoftId { get; set; }

        /// <summary>
        /// 软件名称
        /// </summary>
        public string SoftName { get; set; }

        /// <summary>
        /// 软件来源
        /// </summary>
        public string SoftSource { get; set; }

        /// <summary>
        /// 软件地址
        /// </summary>
        public string SoftPath { get; set; }
    }
}
