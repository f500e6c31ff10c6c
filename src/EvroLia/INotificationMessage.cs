/*
 * Message carrying a string code and a settable return data slot.
 */
namespace EvroLia
{
    public interface INotificationMessage
    {
        string CodeStr();
        object RetData { get; set; }
    }
}
