/*
 * Serializable group record that adds a SuperDogId to BaseModel's id and name.
 */
using System;
using CommonModel.Common;

namespace CommonModel.CtrlGroup
{
    [Serializable]
    public class GroupModel : BaseModel
    {
        /// <summary>
        /// 狗编号 
        /// </summary>
        public string SuperDogId { get; set; }
    }
}
