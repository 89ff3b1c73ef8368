/*
 * Contract for reading the local processor identifier as text.
 */
namespace ClientShell.ClientIDInterfaces.IGetCPUID
{
    public interface IGetCPUID
    {
        string GeClienttCPUID();
    }

}
