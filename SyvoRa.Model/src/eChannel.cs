namespace SyvoRa.Classes
{
    /// <summary>
    /// Channel of a chat; the names are those that ChannelNameValidate accepts.
    /// </summary>
    public enum eChannel
    {
        SMS = 1,
        Facebook,
        Livechat,
        Twitter,
        Email,
        API
    }
}
