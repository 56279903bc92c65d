namespace CommonModel.ChatUser
{
    /// <summary>
    ///     微信联系人 (WeChatError的发送对象)
    /// </summary>
    public class WeChatMember
    {
    }
}
