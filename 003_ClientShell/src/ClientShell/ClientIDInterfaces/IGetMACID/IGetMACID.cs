/*
 * Contract for reading a local network adapter's MAC address as text.
 */
namespace ClientShell.ClientIDInterfaces.IGetMACID
{
    public interface IGetMACID
    {
        string GeClienttMACID();
    }
}
