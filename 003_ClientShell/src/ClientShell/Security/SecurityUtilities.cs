/*
 * Derives a symmetric key and IV from a student ID, MAC address and CPU ID when the object is
 * built. It then uses them with CryptoWrapperClass to read encrypted XML files into XDocument,
 * XmlDocument, XElement or DataSet, and to write XDocument and XElement back encrypted. It can
 * also decrypt an e-book file to disk and decrypt a string stored under the LocalMachine registry
 * hive. The key pair is the only state that lasts between calls, and every public method builds
 * its own wrapper. Public methods log failures through the policy named LogHandledEx and report
 * them as null, false or an empty string instead of throwing.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml;
using System.Data;
using System.Data.OleDb;

using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using System.Windows.Forms;

using CryptoKeyGeneratorMain;
using EncryptionInnerCore;

namespace ClientShell.Security
{
    public class SecurityUtilities
    {

        #region "Private Variables"

        /// <summary>
        /// The key and IV are filled once by CreateCryptoObject and passed to every encrypt and
        /// decrypt call made by this instance.
        /// </summary>
        private string m_str_SecurityKey = string.Empty;
        private string m_str_IVKey = string.Empty;
        /// <summary>
        /// Each public method replaces this with a fresh wrapper at its start, so no wrapper
        /// carries over from one call to the next.
        /// </summary>
        private CryptoWrapperClass ObjCryptoWrapper = null;

        #endregion

        #region "Constructor"

        /// <summary>
        /// An exception while deriving the keys is logged and shown but not rethrown. The object is
        /// still created, and the key fields keep their initial values.
        /// </summary>
        public SecurityUtilities(string pStudentID, string pMACID, string pCPUID)
        {
            try
            {
                CreateCryptoObject(pStudentID, pMACID, pCPUID);
            }
            catch (Exception ex)
            {
                ex.Source = "Error in SecurityUtilities(string pStudentID, string pMACID, string pCPUID) constructor of SecurityUtilities with values : " + pStudentID + " , " + pMACID + " , " + pCPUID;
                ExceptionPolicy.HandleException(ex, "LogHandledEx");

                MessageBox.Show("Error in proccessing the the current request, Please try again later. If the problem persists, contact System Administrator.", "RENBETRA Cloud Courseware System System: Error Occured !!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region "Methods"

        #region "Load Methods"

        /// <summary>
        /// Decrypts the whole file into memory and parses it as an XDocument. Unlike the other load
        /// methods, it only logs a failure, shows no message box, and returns null.
        /// </summary>
        public XDocument LoadXDocument(string _strFilePath)
        {
            ObjCryptoWrapper = new CryptoWrapperClass();
            MemoryStream ms = null;
            XDocument xDoc = null;
            try
            {
                ms = new MemoryStream(ObjCryptoWrapper.DecryptFileMemory(m_str_SecurityKey, _strFilePath, m_str_IVKey));
                xDoc = XDocument.Load(ms);
                return xDoc;
            }
            catch (Exception ex)
            {
                ex.Source = "Error in LoadXDocument(string _strFilePath) method of SecurityUtilities with values : " + _strFilePath;
                ExceptionPolicy.HandleException(ex, "LogHandledEx");
                return null;
            }
            finally
            {
                // Clearing xDoc does not change what the caller receives, because the return value
                // was already taken when the return statement ran.
                ObjCryptoWrapper = null;
                ms = null;
                xDoc = null;
            }
        }

        /// <summary>
        /// Decrypts the file into memory and loads it into an XmlDocument. If decryption or parsing
        /// fails, it logs the error, shows a message box and returns null.
        /// </summary>
        public XmlDocument LoadXMLDocument(string _strFilePath)
        {
            ObjCryptoWrapper = new CryptoWrapperClass();
            MemoryStream ms = null;
            XmlDocument xDoc = null;
            try
            {
                ms = new MemoryStream(ObjCryptoWrapper.DecryptFileMemory(m_str_SecurityKey, _strFilePath, m_str_IVKey));
                xDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the decrypted XML are
                // not fetched during Load.
                xDoc.XmlResolver = null;
                xDoc.Load(ms);
                return xDoc;
            }
            catch (Exception ex)
            {
                ex.Source = "Error in LoadXMLDocument(string _strFilePath) method of SecurityUtilities with values : " + _strFilePath;
                ExceptionPolicy.HandleException(ex, "LogHandledEx");

                MessageBox.Show("Error in proccessing the the current request, Please try again later. If the problem persists, contact System Administrator.", "RENBETRA Cloud Courseware System System: Error Occured !!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            finally
            {
                ObjCryptoWrapper = null;
                ms = null;
                xDoc = null;
            }
        }

        /// <summary>
        /// Follows the same steps as LoadXDocument but returns only the root element, and it also
        /// shows a message box on failure.
        /// </summary>
        public XElement LoadXElement(string _strFilePath)
        {
            ObjCryptoWrapper = new CryptoWrapperClass();
            MemoryStream ms = null;
            XElement xDoc = null;
            try
            {
                ms = new MemoryStream(ObjCryptoWrapper.DecryptFileMemory(m_str_SecurityKey, _strFilePath, m_str_IVKey));
                xDoc = XElement.Load(ms);
                return xDoc;
            }
            catch (Exception ex)
            {
                ex.Source = "Error in LoadXElement(string _strFilePath) method of SecurityUtilities with values : " + _strFilePath;
                ExceptionPolicy.HandleException(ex, "LogHandledEx");

                MessageBox.Show("Error in proccessing the the current request, Please try again later. If the problem persists, contact System Administrator.", "RENBETRA Cloud Courseware System System: Error Occured !!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            finally
            {
                ObjCryptoWrapper = null;
            }
        }

        /// <summary>
        /// Decrypts the file and reads it into a new DataSet. ReadXml infers tables and columns
        /// from the XML when the XML carries no inline schema.
        /// </summary>
        public DataSet LoadXmlIntoDataSet(string _strFilePath)
        {
            DataSet dsData = new DataSet();
            ObjCryptoWrapper = new CryptoWrapperClass();
            try
            {
                MemoryStream ms = new MemoryStream(ObjCryptoWrapper.DecryptFileMemory(m_str_SecurityKey, _strFilePath, m_str_IVKey));
                
                dsData.ReadXml(ms);  
                    
                return dsData;
            }
            catch (Exception ex)
            {
                ex.Source = "Error in LoadXmlIntoDataSet(string _strFilePath) method of SecurityUtilities with values : " + _strFilePath;
                ExceptionPolicy.HandleException(ex, "LogHandledEx");

                MessageBox.Show("Error in proccessing the the current request, Please try again later. If the problem persists, contact System Administrator.", "RENBETRA Cloud Courseware System System: Error Occured !!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            finally
            {
                // Clearing the local does not affect the DataSet already returned to the caller.
                dsData = null;
            }
        }



        #endregion

        #region "Save Methods"

        /// <summary>
        /// Serializes the document to memory, encrypts those bytes with the instance key pair and
        /// writes the ciphertext to the path. It returns true on success, and false after logging
        /// and a message box on failure.
        /// </summary>
        public bool SaveXDocument(XDocument xDoc, string _strFilePath)
        {
            ObjCryptoWrapper = new CryptoWrapperClass();
            MemoryStream _memStream = null;
            MemoryStream ms = null;
            try
            {
                _memStream = new MemoryStream();
                xDoc.Save(_memStream);

                // Encryption runs before the file is opened, so a failure up to this point leaves
                // any existing file at the path untouched.
                ms = new MemoryStream(ObjCryptoWrapper.EncryptByte(m_str_SecurityKey, _memStream.ToArray(), m_str_IVKey));

                // FileMode.Create truncates an existing file. The byte-array overload of
                // BinaryWriter.Write writes the raw bytes with no length prefix, so the file holds
                // only the ciphertext.
                using (BinaryWriter _writeFile = new BinaryWriter(File.Open(_strFilePath, FileMode.Create)))
                {
                    _writeFile.Write(ms.ToArray());
                }

                return true;
            }
            catch (Exception ex)
            {
                ex.Source = "Error in SaveXDocument(XDocument xDoc,string _strFilePath) method of SecurityUtilities with values : " + _memStream + " , " + _strFilePath;
                ExceptionPolicy.HandleException(ex, "LogHandledEx");

                MessageBox.Show("Error in proccessing the the current request, Please try again later. If the problem persists, contact System Administrator.", "RENBETRA Cloud Courseware System System: Error Occured !!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                // Both memory streams are released on success and on failure. The null checks
                // cover a failure that happens before either stream was created.
                ObjCryptoWrapper = null;
                if (_memStream != null)
                {
                    _memStream.Close();
                    _memStream.Dispose();
                    _memStream = null;
                }
                if (ms != null)
                {
                    ms.Close();
                    ms.Dispose();
                    ms = null;
                }
            }
        }

        /// <summary>
        /// Follows the same steps as SaveXDocument for a single element, so LoadXElement can read
        /// the output back with the same key pair.
        /// </summary>
        public bool SaveXElement(XElement xDoc, string _strFilePath)
        {
            ObjCryptoWrapper = new CryptoWrapperClass();
            MemoryStream _memStream = null;
            MemoryStream ms = null;
            try
            {
                _memStream = new MemoryStream();
                xDoc.Save(_memStream);

                ms = new MemoryStream(ObjCryptoWrapper.EncryptByte(m_str_SecurityKey, _memStream.ToArray(), m_str_IVKey));

                using (BinaryWriter _writeFile = new BinaryWriter(File.Open(_strFilePath, FileMode.Create)))
                {
                    _writeFile.Write(ms.ToArray());
                }

                return true;
            }
            catch (Exception ex)
            {

                ex.Source = "Error in SaveXElement(XElement xDoc,string _strFilePath) method of SecurityUtilities with values : " + _memStream + " , " + _strFilePath;
                ExceptionPolicy.HandleException(ex, "LogHandledEx");

                MessageBox.Show("Error in proccessing the the current request, Please try again later. If the problem persists, contact System Administrator.", "RENBETRA Cloud Courseware System System: Error Occured !!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                ObjCryptoWrapper = null;
                if (_memStream != null)
                {
                    _memStream.Close();
                    _memStream.Dispose();
                    _memStream = null;
                }

                if (ms != null)
                {
                    ms.Close();
                    ms.Dispose();
                    ms = null;
                }
            }
        }

        #endregion

        #region "Decrypt Methods"

        /// <summary>
        /// Decrypts the source file straight to the destination path with the instance key pair. It
        /// returns false after logging and a message box if the wrapper throws.
        /// </summary>
        public bool DecryptEBook(string pSource, string pDestination)
        {
            try
            {
                ObjCryptoWrapper = new CryptoWrapperClass();
                ObjCryptoWrapper.DecryptFile(m_str_SecurityKey, pSource, pDestination, m_str_IVKey);
                return true;
            }
            catch (Exception ex)
            {
                ex.Source = "Error in DecryptEBook(string pSource, string pDestination) method of SecurityUtilities with values : " + pSource + " , " + pDestination;
                ExceptionPolicy.HandleException(ex, "LogHandledEx");

                MessageBox.Show("Error in proccessing the the current request, Please try again later. If the problem persists, contact System Administrator.", "RENBETRA Cloud Courseware System System: Error Occured !!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

       

        #endregion

        #region "Keys Generation"

        /// <summary>
        /// Fills the key and IV fields from the array KeyGenerator returns, using its first item as
        /// the key and its second as the IV.
        /// </summary>
        private void CreateCryptoObject(string pStudentID,string pMACID, string pCPUID)
        {
            CryptoKeyGeneratorClass objKeyGenerator = null;
            try
            {
                objKeyGenerator = new CryptoKeyGeneratorClass();


                //Track Key
                m_str_SecurityKey = objKeyGenerator.KeyGenerator(pStudentID, pMACID, pCPUID)[0];
                // The IV comes from a second KeyGenerator call with the same inputs, so it pairs
                // with the key above only if the generator returns the same values on each call.
                m_str_IVKey = objKeyGenerator.KeyGenerator(pStudentID, pMACID, pCPUID)[1];

            }
            catch (Exception ex)
            {
                ex.Source = "Error in CreateCryptoObject(string pStudentID, string pMACID, string pCPUID) method of SecurityUtilities with values : " + pStudentID + " , " + pMACID + " , " + pCPUID;
                ExceptionPolicy.HandleException(ex, "LogHandledEx");

                MessageBox.Show("Error in proccessing the the current request, Please try again later. If the problem persists, contact System Administrator.", "RENBETRA Cloud Courseware System System: Error Occured !!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                objKeyGenerator = null;
            }
        }

        

        #endregion

        #region "Security Key Generation"

        /// <summary>
        /// Reads a string value under HKEY_LOCAL_MACHINE and decrypts it with the instance key
        /// pair; OpenSubKey with one argument opens the key read-only. A missing subkey leaves
        /// _registry null, and a missing value makes GetValue return null. In both cases the line
        /// below throws, and the catch returns an empty string after logging and a message box.
        /// </summary>
        public string GetDecryptedRegistryKeyValue(string pRegistryKeyName, string pRegistryRoot)
        {
            ObjCryptoWrapper = new CryptoWrapperClass();
            string strEncryptedString = string.Empty;
            string strDecryptedString = string.Empty;
            try
            {
                Microsoft.Win32.RegistryKey _registry;
                _registry = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(pRegistryRoot);
                // The using block closes the registry handle right after the value is read, before
                // decryption starts.
                using (_registry)
                    strEncryptedString = _registry.GetValue(pRegistryKeyName).ToString();

                strDecryptedString = ObjCryptoWrapper.DecryptString(m_str_SecurityKey, strEncryptedString, m_str_IVKey);


                return strDecryptedString;
            }
            catch (Exception ex)
            {
                ex.Source = "Error in GetDecryptedRegistryKeyValue(tring pRegistryKeyName, string pRegistryRoot) method of SecurityUtilities with values : " + pRegistryKeyName + " , " + pRegistryRoot;
                ExceptionPolicy.HandleException(ex, "LogHandledEx");

                MessageBox.Show("Error in proccessing the the current request, Please try again later. If the problem persists, contact System Administrator.", "RENBETRA Cloud Courseware System System: Error Occured !!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return "";
            }
        }

        #endregion

        #endregion
    }
}
