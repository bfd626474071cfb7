/*
 * Holds a username and password pair in serializable public fields.
 */
using System;

namespace Credentails
{
    [Serializable]
    public class Logins
    {
        public string Username;

        public string Password;
    }
}
