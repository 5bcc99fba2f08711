namespace BRIBERIO.API.XLOOAPI
{
    /// <summary>
    /// Answer of the sign-in service; the names are the JSON field names. A failed call has no
    /// token and carries error_message.
    /// </summary>
    public class SignInResponse
    {
        public string token { get; set; }
        public string uuid { get; set; }
        public string user_id { get; set; }
        public string login { get; set; }
        public string error_message { get; set; }
    }
}
