/*
 * Maps an AccountServerResponseCode to an English message through a single switch. Each listed
 * code returns a fixed sentence. Any code without a case falls through the switch and comes back
 * as the enum's own text form, so the method always returns a non-null string and needs no default
 * branch.
 */
using System;


namespace TorlaNex.Authentication.Client.Models
{
    public static class AccountResponseText
    {
        /// <summary>
        /// Pure lookup with no state. To give a new response code a readable message, add a case
        /// here; otherwise callers get the enum identifier instead.
        /// </summary>
        public static String GetText(AccountServerResponseCode code)
        {
            switch (code)
            {
                case AccountServerResponseCode.SUCCESS:
                    // Each matched case returns at once, so no case can fall into the next one,
                    // and a wording change here reaches every caller.
                    return "Operation was successful";

                case AccountServerResponseCode.CANCELED:
                    return "The operation was canceled";

                case AccountServerResponseCode.NET_ERROR:
                    return "A network error occurred while communicating with the server";

                case AccountServerResponseCode.UNKNOWN_ERROR:
                    return "An unknown error has occurred";

                case AccountServerResponseCode.INVALID_APP_ID:
                    return "The specified application GUID is invalid";

                case AccountServerResponseCode.INVALID_DEV_ID:
                    return "The specified device GUID is invalid";

                case AccountServerResponseCode.INVALID_ACCT_ID:
                    return "The specified account GUID is invalid";

                case AccountServerResponseCode.INVALID_SESSION_ID:
                    return "The specified session GUID is invalid";

                case AccountServerResponseCode.MALFORMED_REQUEST:
                    return "The request was malformed and could not be interpreted by the server";

                case AccountServerResponseCode.SESSION_EXPIRED:
                    return "The specified session has expired";

                case AccountServerResponseCode.PASSWORD_EXPIRED:
                    return "The password for the account has expired";

                case AccountServerResponseCode.INVALID_LOGIN:
                    return "Invalid login attempt";

                case AccountServerResponseCode.UNKNOWN_DEVICE_TYPE:
                    return "The specified device type identifier is invalid";

                case AccountServerResponseCode.ACCOUNT_EXISTS:
                    return "The specified account already exists";

                case AccountServerResponseCode.ACCOUNT_LOCKED:
                    return "The specified account is locked out";

                case AccountServerResponseCode.DEVICE_EXISTS:
                    return "The specified device already exists";

                case AccountServerResponseCode.SOCIAL_ID_ALREADY_BOUND:
                    return "The specified social medial token is already bound to another account";
            }

            // Reached only when no case matched. For a named member, ToString yields its
            // identifier. For a value with no named member, it yields the number as digits, so
            // unexpected server codes still produce some text.
            return code.ToString();
        }
    }
}
