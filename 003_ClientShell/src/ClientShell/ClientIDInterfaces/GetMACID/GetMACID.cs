/*
 * Returns the MAC address of the first adapter that reports itself as Ethernet and whose
 * description does not mark it as wireless, Bluetooth, loopback or a tunnel. On failure it logs
 * the error, shows a message box and returns an empty string.
 */
using System;
using System.Net.NetworkInformation;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using System.Windows.Forms;

using ClientShell.ClientIDInterfaces.IGetMACID;

namespace ClientShell.ClientIDInterfaces.GetMACID
{
   public class GetMACID : IGetMACID.IGetMACID
    {
       private string strMacAddrs;

       public GetMACID()
       {
           strMacAddrs = string.Empty;
       }


        public string GeClienttMACID()
        {
            try
            {
                NetworkInterface[] nFaces = NetworkInterface.GetAllNetworkInterfaces();

                foreach (NetworkInterface nFace in nFaces)
                {
                    // The enum name is compared without regard to case, so only
                    // NetworkInterfaceType.Ethernet passes. The description checks then drop
                    // adapters that report Ethernet but describe themselves with one of the listed
                    // words.
                    if ((nFace.NetworkInterfaceType).ToString().Equals("ETHERNET", StringComparison.OrdinalIgnoreCase) && !nFace.Description.ToUpper().Contains("WIRELESS") && !nFace.Description.ToUpper().Contains("WIFI") && !nFace.Description.ToUpper().Contains("BLUETOOTH") && !nFace.Description.ToUpper().Contains("LOOPBACK") && !nFace.Description.ToUpper().Contains("ISATAP") && !nFace.Description.ToUpper().Contains("TUNELLING"))
                    {
                        // PhysicalAddress.ToString gives the bytes as uppercase hex with no
                        // separators, for example 001122334455.
                        strMacAddrs = nFace.GetPhysicalAddress().ToString();
                        break;
                    }
                }

                return strMacAddrs;
            }
            catch (Exception ex)
            {
                ex.Source = "Error in GeClienttMACID() method of GetMACID with values : " + strMacAddrs;
                ExceptionPolicy.HandleException(ex, "LogHandledEx");

                MessageBox.Show("Error in proccessing the the current request, Please try again later. If the problem persists, contact System Administrator.", "RENBETRA Cloud Courseware System System: Error Occured !!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return "";
            }
        }
    }
}
