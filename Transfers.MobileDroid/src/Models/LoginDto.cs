/*
 * Login credentials, with empty-string defaults and a mobile-user flag.
 */
using System;

namespace Transfers.MobileDroid.Models
{
    public class LoginDto
    {
        public string Username { get; set; } = String.Empty;
        public string Password { get; set; } = String.Empty;
        public bool IsMobileUser { get; set; }
    }
}
