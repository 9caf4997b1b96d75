/*
 * Names the channels used: info, kiosk, mobile, web and SMS; Info is the default value 0.
 */
namespace Models
{
    public enum ChannelType
    {
        Info,
        Kiosk,
        Mobile,
        Web,
        SMS,
    }
}
