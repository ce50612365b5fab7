using System.Collections.Generic;

namespace BaseXamarinApp
{
    /// <summary>
    /// The phone's push-notification registration, asked for through DependencyService.
    /// </summary>
    public interface IRegisterTokenforMessaging
    {
        /// <summary>
        /// Registers the device token under the given tags. Android passes the token as a string;
        /// iOS passes the stored token object unchanged.
        /// </summary>
        void SendRegistrationToServerFromPCL(object token, List<string> tags);
    }
}
