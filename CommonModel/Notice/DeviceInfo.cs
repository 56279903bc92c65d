/*
 * Carries a device id and a nullable online flag, where null means no state was given; both
 * properties read and write plain backing fields.
 */
using System;
using CommonModel.Common;

namespace CommonModel.Notice
{
    public class DeviceInfo
    {

        private String deviceId;

        private Boolean? isOnline;

        public String DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        public Boolean? IsOnline
        {
            get { return isOnline; }
            set { isOnline = value; }
        }
    }
}
