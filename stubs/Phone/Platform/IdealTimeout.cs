// How long the user has left the phone alone, in whole minutes of the phone's clock.
using BaseXamarinApp;

namespace Phone
{
    class IdealTimeout : IidealTimeout
    {
        readonly PhoneHost _phone;

        public IdealTimeout(PhoneHost phone)
        {
            _phone = phone;
        }

        public int onUserInteraction() => (int)(_phone.Now - _phone.LastInteraction).TotalMinutes;

        public void RestIdelTimeInteraction() => _phone.LastInteraction = _phone.Now;
    }
}
