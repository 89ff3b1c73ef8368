/*
 * Reads the local processor ID through WMI and returns it as text. It returns "Unknown" when WMI
 * lists no processor or the query throws; a thrown error is also logged and shown in a message
 * box.
 */
using System;
using System.Management;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using System.Windows.Forms;

using ClientShell.ClientIDInterfaces.IGetCPUID;

namespace ClientShell.ClientIDInterfaces.GetCPUID
{
   public class GetCPUID : IGetCPUID.IGetCPUID
    {
        private ManagementClass mc;

        public GetCPUID()
        {
            mc = null;
        }

        public string GeClienttCPUID()
        {
            try
            {
                ManagementClass processorClass = new ManagementClass("Win32_Processor");
           
                // The return inside the loop ends the method at the first processor instance WMI
                // lists, so any later instances are never read.
                foreach (ManagementObject mo in processorClass.GetInstances())
                {
                    return mo.Properties["ProcessorId"].Value.ToString();
                }
            }
            catch (Exception ex)
            {
                ex.Source = "Error in GeClienttCPUID() method of GetCPUID with values : " + mc;
                ExceptionPolicy.HandleException(ex, "LogHandledEx");

                MessageBox.Show("Error in proccessing the the current request, Please try again later. If the problem persists, contact System Administrator.", "RENBETRA Cloud Courseware System System: Error Occured !!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return "Unknown";
        }
    }
}
