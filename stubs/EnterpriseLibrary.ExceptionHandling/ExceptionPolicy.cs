// Stand-in for Enterprise Library's exception handling block, which is not served here. It does
// only what the policy "LogHandledEx" names: it logs the exception and asks for no rethrow.
using System;
using System.IO;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    public static class ExceptionPolicy
    {
        /// <summary>
        /// Appends the time, the policy name, the exception's type, Source and Message to
        /// &lt;policyName&gt;.log in the application's base folder; returns false (no rethrow).
        /// </summary>
        public static bool HandleException(Exception exceptionToHandle, string policyName)
        {
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, policyName + ".log");
            File.AppendAllText(logPath, DateTime.Now.ToString("o") + "\t" + policyName + "\t" + exceptionToHandle.GetType().FullName
                + "\t" + exceptionToHandle.Source + "\t" + exceptionToHandle.Message + Environment.NewLine);
            return false;
        }
    }
}
