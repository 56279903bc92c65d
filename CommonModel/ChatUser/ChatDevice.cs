/*
 * Device record that adds Imei, AliyunId, a device name and Index to BaseModel's id and name.
 */
namespace CommonModel.ChatUser
{
    public class ChatDevice : CommonModel.Common.BaseModel
    {
        public string Imei { get; set; }

        public string AliyunId { get; set; }

        public string DeviceName { get; set; }

        public int Index { get; set; }
    }
}
