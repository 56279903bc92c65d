/*
 * Permission entry that pairs an ActionId with BaseModel's id and display name.
 */
using CommonModel.Common;

namespace CommonModel.CtrlAuthor
{
    public class AuthAction : BaseModel
    {
        public string ActionId { get; set; }
    }
}
