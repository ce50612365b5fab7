// Push messaging: the stand-in phone has no push service, so there is nothing to register with.
using System.Collections.Generic;
using BaseXamarinApp;

namespace Phone
{
    class RegisterToken : IRegisterTokenforMessaging
    {
        public void SendRegistrationToServerFromPCL(object token, List<string> tags)
        {
        }
    }
}
