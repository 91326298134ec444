namespace TorlaNex.Authentication.Client.Models
{
    /// <summary>
    /// Values count up implicitly from 0 for SUCCESS, so inserting or reordering members shifts the
    /// number of every later code.
    /// </summary>
    public enum AccountServerResponseCode
    {
        SUCCESS,
        CANCELED,
        NET_ERROR,
        UNKNOWN_ERROR,
        INVALID_APP_ID,
        INVALID_ACCT_ID,
        INVALID_DEV_ID,
        INVALID_SESSION_ID,
        MALFORMED_REQUEST,
        SESSION_EXPIRED,
        PASSWORD_EXPIRED,
        INVALID_LOGIN,
        UNKNOWN_DEVICE_TYPE,
        ACCOUNT_EXISTS,
        ACCOUNT_LOCKED,
        DEVICE_EXISTS,
        SOCIAL_ID_ALREADY_BOUND,
        INVALID_EMAIL,
        EMAIL_SENT,
        SOCIAL_ID_UNKNOWN
    }
}
