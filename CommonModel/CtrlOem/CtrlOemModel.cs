using CommonModel.Common;

namespace CommonModel.CtrlOem
{
    /// <summary>
    /// MainMenuNav is a plain int with no enum, so only 1 (left) and 2 (right) carry meaning; the
    /// colour strings are stored as given, unchecked.
    /// </summary>
    public class CtrlOemModel : BaseModel
    {
        /// <summary>
        /// 主菜单导航 1.功能菜单显示在左侧 2.右侧
        /// </summary>
        public int MainMenuNav { get; set; }

        /// <summary>
        /// 前端主菜单背景颜色rgb
        /// </summary>
        public string MainMenuBgColor { get; set; }

        /// <summary>
        /// 前端主菜单项前景色颜色rgb
        /// </summary>
        public string MainMenuItemForeColor { get; set; }
    }
}
