/*
 * Checks whether a directory holding an unpacked EPUB looks like a valid book and returns one
 * boolean. ValidateEPub runs four checks in a fixed order and stops at the first failure: the
 * folder and file layout, container.xml, the mimetype file, then the package document. The
 * container check stores the package path in href, and the last check reads it, so that order must
 * be kept. Each check catches its own exceptions and turns them into false, so unreadable or
 * malformed input never throws out of ValidateEPub.
 */
using System;
using System.IO;
using System.Xml;

namespace Nortaria.Components.Reader
{
    public class EPubValidator
    {
        /// <summary>
        /// Set by the structure check to the OEBPS folder when it exists, otherwise to OPS. Because
        /// it is static, every instance shares it and each validation overwrites it.
        /// </summary>
        public static string pathForOPS;
        /// <summary>
        /// Parsed container.xml, kept after the container check together with the two element lists
        /// below.
        /// </summary>
        private XmlDocument xdocForMETAINF;
        private XmlNodeList rootfilesNodes;
        private XmlNodeList rootfileNodes;
        private XmlNodeList nodeForOPS;
        private XmlNodeList nodeForOPS2;
        private XmlNodeList nodeForOPS3;
        public int CountData = 0;
        /// <summary>
        /// Package document path read from container.xml, relative to the extraction root; it stays
        /// null until the container check sets it.
        /// </summary>
        public string href;
        /// <summary>
        /// 檢查EPub真偽
        /// </summary>
        /// <param name="pEPubPath">EPub解壓縮還原路徑</param>
        /// <returns></returns>
        public bool ValidateEPub(string pEPubPath)
        {
            bool isValid = false;              

            // A later check runs only if every earlier one passed, which also ensures href is set
            // before the package document is checked.
            if (Validating_ePub_Structure(pEPubPath))
            {
                if (Validating_XML_File_Container(pEPubPath))
                {
                    if (Validating_XML_File_Mimetype(pEPubPath))
                    {
                        if (Validating_Folder_OPS_OPEBS(pEPubPath))
                        {
                            isValid = true;
                        }
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Check ePub files and Folder Structure
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool Validating_ePub_Structure(string path)
        {
            try
            {
                // The content folder may be named OEBPS or OPS, and OEBPS wins when both exist. If
                // neither exists, pathForOPS still points at OPS, so the existence test below
                // fails.
                if (Directory.Exists(Path.Combine(path, "OEBPS")))
                {
                    pathForOPS = Path.Combine(path, "OEBPS");
                }
                else
                {
                    pathForOPS = Path.Combine(path, "OPS");
                }

                // All four entries must exist, so a missing mimetype or container.xml fails here
                // even when both folders are present.
                if (Directory.Exists(Path.Combine(path, "META-INF")) &&
                    Directory.Exists(pathForOPS) &&
                    System.IO.File.Exists(Path.Combine(path, "META-INF", "container.xml")) &&
                    System.IO.File.Exists(Path.Combine(path, "mimetype"))
                   )
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        /// <summary>
        /// Check container.xml
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool Validating_XML_File_Container(string path)
        {
            try
            {
                xdocForMETAINF = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by container.xml are not
                // fetched.
                xdocForMETAINF.XmlResolver = null;
                xdocForMETAINF.Load(Path.Combine(path, "META-INF", "container.xml"));
                rootfilesNodes = xdocForMETAINF.GetElementsByTagName("rootfiles");
                rootfileNodes = xdocForMETAINF.GetElementsByTagName("rootfile");
                // Item(0) returns null on an empty list, so a file lacking either element is
                // rejected without throwing.
                if (rootfilesNodes.Item(0) != null && rootfileNodes.Item(0) != null)
                {
                    // The rootfiles element must have exactly one child node, so a container
                    // listing two rootfile entries is rejected.
                    if (rootfilesNodes[0].ChildNodes.Count == 1)
                    {
                        // The first rootfile must carry exactly two attributes, and the first one
                        // is taken as the package path. For example, full-path="OEBPS/content.opf"
                        // followed by media-type gives href OEBPS/content.opf.
                        if (rootfileNodes[0].Attributes.Count == 2)
                        {
                            href = rootfileNodes[0].Attributes[0].InnerText;
                            return true;
                        }
                        else return false;
                    }
                    else return false;
                }
                else return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Check mimetype
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool Validating_XML_File_Mimetype(string path)
        {
            try
            {
                using (StreamReader _sr = new StreamReader(Path.Combine(path, "mimetype")))
                {
                    // Only the first line is compared, with its line terminator removed; an empty
                    // file yields null and fails the comparison.
                    string _str = _sr.ReadLine();

                    if (_str == "application/epub+zip")
                    { return true; }
                    else
                    { return false; }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Check Folder OPS
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool Validating_Folder_OPS_OPEBS(string path)
        {
            try
            {
                // href is joined to the extraction root, for example C:\book plus
                // OEBPS/content.opf. If href is rooted, Path.Combine returns href alone.
                string _path = Path.Combine(path, href);
                // Each check below counts a miss instead of returning early, so the package file
                // is loaded and parsed six times, and any miss makes the result false.
                int missingParts = 0;
                if (!ChkElementExist(_path, "metadata"))
                {
                    missingParts++;
                }

                if (!ChkElementExist(_path, "manifest"))
                {
                    missingParts++;
                }

                if (!ChkElementExist(_path, "spine"))
                {
                    missingParts++;
                }

                // Dublin Core elements are matched by qualified name, so the package must use the
                // dc prefix; another prefix bound to the same namespace would not match.
                if (!ChkChildElementExist(_path, "metadata", "dc:identifier"))
                {
                    missingParts++;
                }

                if (!ChkChildElementExist(_path, "metadata", "dc:publisher"))
                {
                    missingParts++;
                }

                if (!ChkChildElementExist(_path, "metadata", "dc:title"))
                {
                    missingParts++;
                }

                if (missingParts > 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }

        }
        #region 檢查節點是否存在
        /// <summary>
        /// Loads the whole file on every call and reports whether any element with the given tag
        /// name exists anywhere in it. Load or parse errors propagate to the caller.
        /// </summary>
        public bool ChkElementExist(string strPath, string strElementName)
        {
            bool retVal = false;
            XmlDocument xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.Load(strPath);
            XmlNodeList xnlist = xdoc.GetElementsByTagName(strElementName);
            if (xnlist.Count > 0)
            {
                retVal = true;
            }
            return retVal;
        }
        #endregion

        #region 檢查子節點是否存在
        /// <summary>
        /// Returns true when at least one element with the child tag name occurs anywhere in the
        /// document. Like ChkElementExist, it reloads the file and lets load errors propagate.
        /// </summary>
        public bool ChkChildElementExist(string strPath, string strParentElement, string strChildElement)
        {
            bool chk = false;

            XmlDocument xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.Load(strPath);
            XmlNodeList xnlists = xdoc.GetElementsByTagName(strChildElement);
            foreach (XmlNode xn in xnlists)
            {
                chk = true;
            }
            return chk;
        }
        public int k = 0;
        #endregion

    }
}
