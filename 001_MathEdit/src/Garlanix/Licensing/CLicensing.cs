/*
 * Loads an XML license document, verifies its signature first, and turns each License element into
 * an in-memory license that the boolean properties check against the running assemblies. The
 * constructor works in a fixed order: parse the text, check the whole-document signature taken
 * from the root's last child, check any separately signed distribution license, then parse
 * licenses into m_LicenseList. CheckLicense, CheckAssembly and getLicense read that list and the
 * assemblies given to the constructor. The Xml property rebuilds a document from the same list,
 * and CLicenseList is the ordered store behind it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using System.Reflection;
using System.ComponentModel;

namespace Garlanix.Licensing
{
    /// <summary>
    /// All state is set in the constructor and never changed afterwards. The checks below therefore
    /// give the same answer on every call, except where they compare against the current time.
    /// </summary>
    class CLicensing
    {
        private LicenseUsageMode m_UsageMode;

        private CCryptoProviderSingelton CP;

        /// <summary>
        /// Writes year-month-day joined by hyphens, with the year zero-padded to four digits and
        /// the month and day to two. For example, a year of 987 becomes 0987 and a month of 3
        /// becomes 03. String2Date reads this form back.
        /// </summary>
        private string Date2String(DateTime date)
        {
            string return_value = "";
            return_value += date.Year.ToString("0000");
            return_value += "-";
            return_value += date.Month.ToString("00");
            return_value += "-";
            return_value += date.Day.ToString("00");
            return return_value;
        }

        /// <summary>
        /// Splits on '-' and needs exactly three parts, otherwise it returns the current time, so
        /// an empty or missing attribute yields now. A non-numeric part makes Convert.ToInt32
        /// throw, and an out-of-range month or day makes the DateTime constructor throw; neither is
        /// caught here.
        /// </summary>
        private DateTime String2Date(string sDate)
        {
            int year = 0;
            int month = 0;
            int day = 0;
            DateTime date = DateTime.Now;
            string[] split = sDate.Split(new Char[] { '-' });
            if (split.Length == 3)
            {
                year = Convert.ToInt32(split[0]);
                month = Convert.ToInt32(split[1]);
                day = Convert.ToInt32(split[2]);
                date = new DateTime(year, month, day);
            }
            return date;
        }

        /// <summary>
        /// Creates an element in m_Namespace and adds a text child only when sValue is non-empty. A
        /// null sValue throws on Length after the element exists, and the swallowed exception
        /// returns the bare element, just as for an empty value.
        /// </summary>
        private XmlNode CreateNode(XmlDocument xmlDoc, string sNodeName, string sValue)
        {
            XmlNode return_value = null;
            XmlNode node = null;

            try
            {
                return_value = xmlDoc.CreateNode(XmlNodeType.Element, sNodeName, this.m_Namespace);
                if (sValue.Length > 0)
                {
                    node = xmlDoc.CreateTextNode(sValue);
                    return_value.AppendChild(node);
                }
            }
            catch
            {
            }

            return return_value;
        }

        /// <summary>
        /// Creates an attribute in no namespace; the caller attaches it with SetNamedItem. An empty
        /// value leaves it unset, and a null value does the same because the Length exception is
        /// swallowed after the attribute was made.
        /// </summary>
        private XmlNode CreateAttribute(XmlDocument xmlDoc, string sName, string sValue)
        {
            XmlNode return_value = null;

            try
            {
                return_value = xmlDoc.CreateNode(XmlNodeType.Attribute, sName, "");

                if (sValue.Length > 0)
                {
                    return_value.Value = sValue;
                }
            }
            catch
            {
            }

            return return_value;
        }

        /// <summary>
        /// Returns the attribute's value, or an empty string when the attribute is missing, the
        /// node is null or the node has no attribute collection. Callers therefore test for an
        /// empty string rather than for null.
        /// </summary>
        private string getAttribute(XmlNode node, string name)
        {
            string return_value = "";

            try
            {
                XmlNode att = null;
                att = node.Attributes.GetNamedItem(name);

                if (att != null)
                {
                    return_value = att.Value;
                }
            }
            catch
            {
            }

            return return_value;
        }

        /// <summary>
        /// Re-parses the distribution License element on its own and checks the signature stored as
        /// its last child. A distribution license therefore carries its own signature, separate
        /// from the one on the whole document. Returns false when that child cannot be loaded as a
        /// signature or does not verify; malformed XML makes LoadXml throw instead.
        /// </summary>
        private bool VerifyDistributionLicense(string sXml)
        {
            bool return_value = false;

            XmlDocument garlanixLicenses = new XmlDocument();
            garlanixLicenses.XmlResolver = null;
            garlanixLicenses.LoadXml(sXml);
            SignedXml signedXml = new SignedXml(garlanixLicenses);
            XmlNode node;
            try
            {
                node = garlanixLicenses.DocumentElement.LastChild;
                signedXml.LoadXml((XmlElement)node);
            }
            catch
            {
                return false;
            }

            lock (this)
            {
                if (signedXml.CheckSignature(CP.CryptoServiceProvider))
                {
                    return_value = true;
                }
            }

            return return_value;
        }

        /// <summary>
        /// Scans only the root's direct License children and keeps the last one whose type
        /// attribute contains Distribution as a case-sensitive substring. If two such children
        /// exist, the later one's outer XML is returned. Returns an empty string when none matches
        /// or the document has no root.
        /// </summary>
        private string GetDistributionLicense(XmlDocument xmlDoc)
        {
            string return_value = "";

            XmlNode root, child;
            XmlNode node = null;

            root = xmlDoc.DocumentElement;

            if (root != null)
            {
                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    child = root.ChildNodes[i];
                    if (child.NodeType == XmlNodeType.Element && child.Name == "License")
                    {
                        XmlNode att = null;
                        att = child.Attributes.GetNamedItem("type");
                        if (att != null)
                        {
                            string att2;
                            att2 = att.Value;
                            if (att2.IndexOf("Distribution") != -1)
                            {
                                node = child;
                            }
                        }
                    }
                }

                if (node != null)
                {
                    return_value = node.OuterXml;
                }
            }

            return return_value;
        }

        /// <summary>
        /// Builds one CLicense from a License element and appends it to m_LicenseList; an element
        /// with any other name is ignored. Missing attributes default to empty strings. A missing
        /// majorVersion on LicensedSoftware makes the Version constructor throw, and nothing here
        /// catches it, so construction of CLicensing fails.
        /// </summary>
        private void ParseLicenseNode(XmlNode _node)
        {
            if (_node.Name == "License")
            {
                XmlNode license = _node;
                XmlNode child;
                XmlNode node;

                string licensorName = "";
                string licensorUrl = "";

                string licenseeCompany = "";
                string licenseeFirstName = "";
                string licenseeLastName = "";
                string licenseeStreet = "";
                string licenseePostalCode = "";
                string licenseeCity = "";
                string licenseeState = "";
                string licenseeCountry = "";
                string licenseeUrl = "";
                CMachineNames licenseeMachineNames = new CMachineNames();

                string productName = "";
                string productType = "";
                string productAssemblyName = "";
                string productAssemblyPublicKeyToken = "";
                string productTypeString = "";
                string licensedSoftwareAssemblyName = "";
                string licensedSoftwareAssemblyPublicKeyToken = "";
                enumLicensedSoftwareTypes licensedSoftwareType = enumLicensedSoftwareTypes.Unspecified;

                System.Version licensedSoftwareMajorVersion = new Version("0.0");

                // Far-future default that stands whenever no expires attribute is given.
                System.DateTime expireDate = new DateTime(3000, 1, 1);
                System.DateTime purchaseDate = DateTime.Now;

                enumLicenseTypes licenseType = enumLicenseTypes.Unspecified;

                // name2Type turns the raw type text into the enum value on which getLicense later
                // matches.
                string sLST = getAttribute(_node, "type");

                licenseType = CLicense.name2Type(sLST);

                // get Purchase Date
                string sPD = getAttribute(_node, "purchaseDate");
                purchaseDate = this.String2Date(sPD);

                // get Expire Date
                string sEX = getAttribute(license, "expires");
                // Only an explicit expires attribute replaces the far-future default, so a license
                // without one always passes the expiry test in WebServerLicense.
                if (sEX.Length > 0)
                {
                    expireDate = this.String2Date(sEX);
                }

                // Collects the Domains/Url texts before the license object exists; they are copied
                // into its UrlList after it is constructed.
                ArrayList urlList = new ArrayList();

                // Only element children are read. When a child kind appears twice, the later one
                // overwrites the earlier values, except Url and MachineName entries, which
                // accumulate.
                for (int i = 0; i < license.ChildNodes.Count; i++)
                {
                    child = license.ChildNodes[i];
                    if (child.NodeType == XmlNodeType.Element)
                    {
                        if (child.Name == "Licensor")
                        {
                            for (int ii = 0; ii < child.ChildNodes.Count; ii++)
                            {
                                node = child.ChildNodes[ii];
                                if (node.NodeType == XmlNodeType.Element && node.Name == "Company")
                                {
                                    licensorName = getAttribute(node, "name");
                                    licensorUrl = getAttribute(node, "url");
                                }
                            }
                        }
                        else if (child.Name == "Licensee")
                        {
                            for (int ii = 0; ii < child.ChildNodes.Count; ii++)
                            {
                                node = child.ChildNodes[ii];
                                if (node.NodeType == XmlNodeType.Element)
                                {
                                    // Developer and User both set the name fields, and User also
                                    // sets the address. A later element of either kind overwrites
                                    // names taken from an earlier one.
                                    if (node.Name == "Developer")
                                    {
                                        licenseeFirstName = getAttribute(node, "firstName");
                                        licenseeLastName = getAttribute(node, "lastName");
                                    }

                                    if (node.Name == "User")
                                    {
                                        licenseeFirstName = getAttribute(node, "firstName");
                                        licenseeLastName = getAttribute(node, "lastName");

                                        licenseeStreet = getAttribute(node, "street");
                                        licenseePostalCode = getAttribute(node, "postalCode");
                                        licenseeCity = getAttribute(node, "city");
                                        licenseeState = getAttribute(node, "state");
                                        licenseeCountry = getAttribute(node, "country");

                                    }
                                    else if (node.Name == "Company")
                                    {
                                        licenseeCompany = getAttribute(node, "name");
                                        licenseeUrl = getAttribute(node, "url");
                                    }
                                    else if (node.Name == "Product")
                                    {
                                        productName = getAttribute(node, "name");
                                        productAssemblyName = getAttribute(node, "assemblyName");
                                        productAssemblyPublicKeyToken = getAttribute(node, "assemblyPublicKeyToken");
                                    }
                                    else if (node.Name == "MachineNames")
                                    {
                                        // Each MachineName child's inner text is added as it is,
                                        // untrimmed, unlike the Url entries below, which are
                                        // trimmed.
                                        for (int iii = 0; iii < node.ChildNodes.Count; iii++)
                                        {
                                            if (node.ChildNodes[iii].NodeType == XmlNodeType.Element && node.ChildNodes[iii].Name == "MachineName")
                                            {
                                                licenseeMachineNames.Add(node.ChildNodes[iii].InnerText);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (child.Name == "LicensedSoftware")
                        {
                            // The name attribute supplies the software type through name2Type.
                            // majorVersion must parse as a Version with at least two parts: "2.0"
                            // works, while "2" or an empty value throws.
                            productType = getAttribute(child, "name");
                            licensedSoftwareType = CLicensedSoftware.name2Type(productType);
                            licensedSoftwareAssemblyName = getAttribute(child, "assemblyName");
                            licensedSoftwareAssemblyPublicKeyToken = getAttribute(child, "assemblyPublicKeyToken");
                            licensedSoftwareMajorVersion = new Version(getAttribute(child, "majorVersion"));
                            productTypeString = getAttribute(child, "typeString");

                        }
                        else if (child.Name == "Domains")
                        {
                            for (int ii = 0; ii < child.ChildNodes.Count; ii++)
                            {
                                node = child.ChildNodes[ii];
                                if (node.NodeType == XmlNodeType.Element && node.Name == "Url")
                                {
                                    urlList.Add(node.InnerText.Trim());
                                }
                            }
                        }
                    }
                }

                // The parsed pieces are assembled bottom-up: licensor, licensee with its product,
                // licensed software, then the license that holds them.
                CLicensor licensor = new CLicensor(licensorName, licensorUrl);
                CLicensee licensee = new CLicensee(licenseeCompany, licenseeFirstName, licenseeLastName, licenseeStreet,
                    licenseePostalCode, licenseeCity, licenseeState, licenseeCountry, licenseeUrl, licenseeMachineNames);

                CLicenseesProduct product = new CLicenseesProduct(productName, productAssemblyName, productAssemblyPublicKeyToken);

                licensee.Product = product;

                CLicensedSoftware licensedSoftware = new CLicensedSoftware(licensedSoftwareType, licensedSoftwareMajorVersion, licensedSoftwareAssemblyName, licensedSoftwareAssemblyPublicKeyToken,
                    productTypeString);

                CLicense newLicense = new CLicense(purchaseDate, licensedSoftware, licenseType, expireDate,
                    licensor, licensee);

                for (int i = 0; i < urlList.Count; i++)
                {
                    newLicense.UrlList.Add((string) urlList[i]);
                }

                // Licenses are appended in document order, and that order decides which one
                // getLicense returns when several share a type.
                m_LicenseList.Add(newLicense);
            }
        }

        /// <summary>
        /// m_Assembly is compared with a license's LicensedSoftware. m_CallingAssembly is compared
        /// with the licensee's product, and only when the license file is embedded.
        /// </summary>
        private Assembly m_Assembly = null;
        private Assembly m_CallingAssembly = null;

        private string m_PKey = "";

        /// <summary>
        /// Passes without looking at any assembly when the license names no public key token.
        /// Otherwise m_Assembly must be present, and its simple name must equal AssemblyName
        /// exactly. Its token must equal the license text, and its major version must not exceed
        /// the licensed one. With majorVersion 3.0, versions 2.x and 3.x pass and 4.0 fails. Any
        /// exception while reading these values gives false.
        /// </summary>
        private bool CheckAssembly(CLicensedSoftware licensedSoftware)
        {
            bool return_value = false;
            try
            {
                string sName = "";
                string sPublicKeyToken = "";
                if (licensedSoftware.AssemblyPublicKeyToken.Length > 0)
                {
                    if (m_Assembly != null)
                    {
                        sName = m_Assembly.GetName().Name;
                        // BitConverter.ToString gives pairs such as AB-CD-EF. Removing the dashes
                        // and lowercasing gives abcdef, so the token in the license must be
                        // written in lowercase to match.
                        sPublicKeyToken = BitConverter.ToString(m_Assembly.GetName().GetPublicKeyToken()).Replace("-", "").ToLower();
                        Version v = m_Assembly.GetName().Version;

                        if (sName == licensedSoftware.AssemblyName)
                        {
                            if (sPublicKeyToken == licensedSoftware.AssemblyPublicKeyToken)
                            {
                                if (v.Major <= licensedSoftware.MajorVersion.Major)
                                {
                                    return_value = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    return_value = true;
                }
            }
            catch
            {
            }

            return return_value;

        }

        /// <summary>
        /// Set by the constructor. When true, CheckLicense also requires the calling assembly to
        /// match the licensee's product.
        /// </summary>
        private bool m_EmbeddedLicenseFile = false;

        /// <summary>
        /// Takes the first license of the type, checks it with CheckAssembly, and for an embedded
        /// license file also checks the calling assembly. Which field is filled decides the single
        /// rule tried: a non-empty product AssemblyName gives a case-insensitive substring test on
        /// the caller's name. Otherwise a non-empty token gives a case-insensitive equality test.
        /// Otherwise the caller's company and product attributes must equal the licensee values. A
        /// failed rule returns false without trying the next; exceptions also give false.
        /// </summary>
        private bool CheckLicense(enumLicenseTypes type)
        {
            try
            {
                CLicense license = null;
                license = getLicense(type);

                //if we found the right license, check to see if we are embedded and if we are for this product.
                if (license != null && CheckAssembly(license.LicensedSoftware))
                {
                    if (m_EmbeddedLicenseFile)
                    {
                        // An embedded license file with no calling assembly fails.
                        if (m_CallingAssembly != null)
                        {
                            string strCompanyName = "";
                            string strProductName = "";

                            string sName = "";
                            string sPublicKeyToken = "";
                            // A failure while reading the name, token or attributes leaves the
                            // strings not yet read empty, and the rules below still run on them.
                            try
                            {
                                sName = m_CallingAssembly.GetName().Name;
                                sPublicKeyToken = BitConverter.ToString(m_CallingAssembly.GetName().GetPublicKeyToken()).Replace("-", "").ToLower();

                                object[] myAttributes;
                                myAttributes = m_CallingAssembly.GetCustomAttributes(false);
                                if (myAttributes != null)
                                {
                                    for (int i = 0; i < myAttributes.Length; i++)
                                    {
                                        Type type2 = myAttributes[i].GetType();
                                        if (type2 == typeof(AssemblyCompanyAttribute))
                                        {
                                            strCompanyName = ((AssemblyCompanyAttribute)myAttributes[i]).Company.ToString();
                                        }
                                        else if (type2 == typeof(AssemblyProductAttribute))
                                        {
                                            strProductName = ((AssemblyProductAttribute)myAttributes[i]).Product.ToString();
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }

                            if (license.Licensee.Product.AssemblyName.Length > 0)
                            {
                                // A substring test, not equality: a licensed name Editor matches
                                // calling assemblies named Editor or MyEditorHost alike.
                                if (sName.ToUpper().IndexOf(license.Licensee.Product.AssemblyName.ToUpper()) != -1)
                                {
                                    return true;
                                }
                            }
                            else if (license.Licensee.Product.AssemblyPublicKeyToken.Length > 0)
                            {
                                if (sPublicKeyToken.ToUpper() == license.Licensee.Product.AssemblyPublicKeyToken.ToUpper())
                                {
                                    return true;
                                }
                            }
                            else if ((strCompanyName) == license.Licensee.Company && (strProductName) == license.Licensee.Product.AssemblyName)
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Returns the first license in list order with the given type, or null when none has it.
        /// Later licenses of the same type are never seen by CheckLicense or by the web server
        /// checks.
        /// </summary>
        public CLicense getLicense(enumLicenseTypes type)
        {
            CLicense return_value = null;

            try
            {
                for (int i = 0; i < m_LicenseList.Count; i++)
                {
                    CLicense license = null;
                    license = m_LicenseList[i];
                    if (license != null)
                    {
                        if (license.Type == type)
                        {
                            return license;
                        }
                    }
                }
            }
            catch
            {
            }

            return return_value;
        }

        private string m_LicenseString = "";
        /// <summary>
        /// Outer XML of the verified distribution license; stays empty when the document has none.
        /// </summary>
        private string m_DistributionLicenseString = "";

        private string m_Url = "";
        public string Url
        {
            get
            {
                return m_Url;
            }
        }

        public string Distribution_LicenseString
        {
            get
            {
                return m_DistributionLicenseString;
            }
        }

        /// <summary>
        /// Namespace for every element that CreateNode and the Xml property create; attributes get
        /// no namespace.
        /// </summary>
        private string m_Namespace = "http://www.vendor.example/Licensing";

        private CLicenseList m_LicenseList = new CLicenseList();


        private bool m_IsWebApplication = false;
        /// <summary>
        /// Guid attribute of the wrapper root, written back unchanged by the Xml property. It stays
        /// empty when the root is a single License.
        /// </summary>
        private string m_Guid = "";

        /// <summary>
        /// Throws CLicensingExeption with License_NotValid when the root's last child cannot be
        /// loaded as a signature or fails to verify. Throws License_HasInvalidDistributionLicense
        /// when a distribution license is present but its own signature fails. Malformed XML makes
        /// LoadXml throw an XmlException that is passed on unconverted. The whole-document
        /// signature is checked before any license is parsed.
        /// </summary>
        public CLicensing(string sXml, LicenseUsageMode usageMode,bool IsWebApplication, string Url, System.Reflection.Assembly assembly, System.Reflection.Assembly callingAssembly
            , bool bEmbeddedLicenseFile)
        {
            CP = CCryptoProviderSingelton.GetInstance();
            m_Assembly = assembly;
            m_CallingAssembly = callingAssembly;
            m_EmbeddedLicenseFile = bEmbeddedLicenseFile;
            m_UsageMode = usageMode;
            m_LicenseString = sXml;
            m_Url = Url;
            m_IsWebApplication = IsWebApplication;
            XmlDocument garlanixLicenses = new XmlDocument();
            // Stops the parser from resolving external resources that the document references.
            garlanixLicenses.XmlResolver = null;
            garlanixLicenses.LoadXml(sXml);
            SignedXml signedXml = new SignedXml(garlanixLicenses);
            XmlNode node;
            try
            {
                // The signature must be the root's last child. A comment there makes the cast
                // throw, and a childless root makes LoadXml fail on null; both are reported as
                // License_NotValid.
                node = garlanixLicenses.DocumentElement.LastChild;
                signedXml.LoadXml((XmlElement)node);
            }
            catch
            {
                throw new CLicensingExeption(enumErrorCode.License_NotValid);
            }


            lock (this)
            {

                if (signedXml.CheckSignature(CP.CryptoServiceProvider) == false)
                {
                    throw new CLicensingExeption(enumErrorCode.License_NotValid);
                }
            }


            string DistribLicense = "";

            // Runs only after the outer signature has verified, so an invalid document never
            // reaches the distribution check.
            DistribLicense = this.GetDistributionLicense(garlanixLicenses);

            if (DistribLicense.Length > 0)
            {
                if (this.VerifyDistributionLicense(DistribLicense))
                {
                    this.m_DistributionLicenseString = DistribLicense;
                }
                else
                {
                    throw new CLicensingExeption(enumErrorCode.License_HasInvalidDistributionLicense);
                }
            }


            XmlNode root;
            root = garlanixLicenses.DocumentElement;

            // Accepts either a garlanixLicenses wrapper with License children or a single License
            // as the root; any other root leaves the list empty.
            if (root.NodeType == XmlNodeType.Element && root.Name == "garlanixLicenses")
            {
                this.m_Guid = this.getAttribute(root, "guid");

                XmlNode child;
                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    child = root.ChildNodes[i];
                    if (child.NodeType == XmlNodeType.Element && child.Name == "License")
                    {
                        this.ParseLicenseNode(child);
                    }
                }
            }

            // A root named License is parsed as the only license. This test and the wrapper test
            // above cannot both match.
            if (root.NodeType == XmlNodeType.Element && root.Name == "License")
            {
                this.ParseLicenseNode(root);
            }
        }

        public bool DeveloperLicense
        {
            get
            {
                // Developer is tried first, then Developer_Site; either one passing is enough.
                if (this.CheckLicense(enumLicenseTypes.Developer) || this.CheckLicense(enumLicenseTypes.Developer_Site))
                {
                    return true;
                }
                return false;
            }
        }

        public bool UserLicense
        {
            get
            {
                if (this.CheckLicense(enumLicenseTypes.User))
                {
                    return true;
                }
                return false;
            }
        }

        public bool DistributionLicense
        {
            get
            {
                return this.CheckLicense(enumLicenseTypes.WindowsForms_Distribution);
            }
        }

        public bool Web_DistributionLicense
        {
            get
            {
                return this.CheckLicense(enumLicenseTypes.Web_Distribution);
            }
        }

        /// <summary>
        /// Adds three conditions to CheckLicense for the first WebServer license: a non-empty
        /// domain list, Url accepted by IsAllowedUrl, and an expiry later than now. Any exception
        /// yields false.
        /// </summary>
        public bool WebServerLicense
        {
            get
            {
                bool return_value = false;

                try
                {
                    if (CheckLicense(enumLicenseTypes.WebServer))
                    {
                        CLicense license = null;
                        license = this.getLicense(enumLicenseTypes.WebServer);
                        if (license != null)
                        {
                            if (license.UrlList.Count > 0)
                            {
                                if (license.UrlList.IsAllowedUrl(this.Url))
                                {
                                    if (license.ExpireDate > DateTime.Now)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                return return_value;
            }
        }

        /// <summary>
        /// Runs the same steps as WebServerLicense but returns text naming the step that failed. On
        /// success it returns the expiry date formatted in the current culture. It does not compare
        /// the expiry with now, and an exception returns an empty string.
        /// </summary>
        public string Check_WebServerLicense()
        {
            string sReturn = "";

            try
            {
                if (CheckLicense(enumLicenseTypes.WebServer))
                {
                    CLicense license = null;
                    license = this.getLicense(enumLicenseTypes.WebServer);
                    if (license != null)
                    {
                        if (license.UrlList.Count > 0)
                        {
                            if (license.UrlList.IsAllowedUrl(this.Url))
                            {
                                string sExpires;
                                sExpires = license.ExpireDate.ToString();
                                return sExpires;
                            }
                            else
                            {
                                sReturn += "URL not in List";
                            }
                        }
                        else
                        {
                            sReturn += "UrlList is empty";
                        }
                    }
                    else
                    {
                        sReturn += "License IS NULL";
                    }
                }
                else
                {
                    sReturn += "this.CheckLicense(enumLicenseTypes.WebServer) FAILED";
                }
            }
            catch
            {
            }

            return sReturn;
        }

        public bool IsWebApplication
        {
            get
            {
                return this.m_IsWebApplication;
            }
        }

        public LicenseUsageMode UsageMode
        {
            get
            {
                return this.m_UsageMode;
            }
        }

        /// <summary>
        /// Uses only the first license in the list. It returns the licensee company when that is
        /// non-empty, otherwise the first and last name joined by one space, which is a lone space
        /// when both are empty. An empty list gives an empty string.
        /// </summary>
        public string getLicenseeName()
        {
            string return_value = "";

            try
            {
                if (m_LicenseList.Count > 0)
                {
                    if (m_LicenseList[0].Licensee.Company.Length > 0)
                    {
                        return_value = m_LicenseList[0].Licensee.Company;
                    }
                    else
                    {
                        return_value = m_LicenseList[0].Licensee.FirstName + " " + m_LicenseList[0].Licensee.LastName;
                    }
                }
            }
            catch
            {
            }

            return return_value;
        }

        /// <summary>
        /// Rebuilds a document from m_LicenseList: an XML declaration, then a namespaced root
        /// carrying the stored guid, with one License element per license. Each License holds
        /// Licensor, Licensee, LicensedSoftware and optional Domains children. Expires is written
        /// only for Evaluation licenses. The text comes from OuterXml.
        /// </summary>
        public string Xml
        {
            get
            {
                XmlDocument xmlDoc = new XmlDocument();

                XmlNode root;
                root = xmlDoc.CreateNode(XmlNodeType.Element, "garlanixLicenses", m_Namespace);
                // Appended before the root so that the declaration precedes it in the output.
                xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "UTF-16", ""));
                xmlDoc.AppendChild(root);


                root.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "guid", m_Guid));

                if (m_LicenseList.Count > 0)
                {
                    XmlNode child;
                    XmlNode licenseNode;
                    XmlNode licenseNode2;

                    this.CreateNode(xmlDoc, "Licenses", "");

                    for (int i = 0; i < m_LicenseList.Count; i++)
                    {
                        CLicense license = m_LicenseList[i];
                        licenseNode = this.CreateNode(xmlDoc, "License", "");
                        licenseNode.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "type", CLicense.type2Name(license.Type)));
                        licenseNode.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "purchaseDate", Date2String(license.PurchaseDate)));

                        if (license.Type == enumLicenseTypes.Evaluation)
                        {
                            licenseNode.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "expires", Date2String(license.ExpireDate)));
                        }

                        child = this.CreateNode(xmlDoc, "Licensor", "");
                        licenseNode2 = this.CreateNode(xmlDoc, "Company", "");
                        licenseNode2.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "name", license.Licensor.Company));
                        licenseNode2.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "url", license.Licensor.URL));
                        child.AppendChild(licenseNode2);
                        licenseNode.AppendChild(child);
                        if (license.Licensee != null)
                        {
                            child = this.CreateNode(xmlDoc, "Licensee", "");

                            // The licensee Company element is written when either the name or the
                            // url is set, so one of its two attributes can be empty.
                            if (license.Licensee.Company.Length > 0 || license.Licensee.URL.Length > 0)
                            {
                                licenseNode2 = this.CreateNode(xmlDoc, "Company", "");
                                licenseNode2.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "name", license.Licensee.Company));
                                licenseNode2.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "url", license.Licensee.URL));
                                child.AppendChild(licenseNode2);
                            }

                            // The licensee person is written as User for these three software
                            // types and as Developer for every other; ParseLicenseNode reads the
                            // names from either.
                            if (license.LicensedSoftware.Type == enumLicensedSoftwareTypes.CMS_Client || license.LicensedSoftware.Type == enumLicensedSoftwareTypes.MathEditor || license.LicensedSoftware.Type == enumLicensedSoftwareTypes.SciWriter)
                            {
                                licenseNode2 = this.CreateNode(xmlDoc, "User", "");
                            }
                            else
                            {
                                licenseNode2 = this.CreateNode(xmlDoc, "Developer", "");
                            }

                            // From here on, each licensee attribute is written only when its value
                            // is non-empty.
                            if (license.Licensee.FirstName.Length > 0)
                            {
                                licenseNode2.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "firstName", license.Licensee.FirstName));
                            }

                            if (license.Licensee.LastName.Length > 0)
                            {
                                licenseNode2.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "lastName", license.Licensee.LastName));
                            }


                            if (license.Licensee.Street.Length > 0)
                            {
                                licenseNode2.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "street", license.Licensee.Street));
                            }

                            if (license.Licensee.PostalCode.Length > 0)
                            {
                                licenseNode2.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "postalCode", license.Licensee.PostalCode));
                            }

                            if (license.Licensee.City.Length > 0)
                            {
                                licenseNode2.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "city", license.Licensee.City));
                            }

                            if (license.Licensee.State.Length > 0)
                            {
                                licenseNode2.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "state", license.Licensee.State));
                            }

                            if (license.Licensee.Country.Length > 0)
                            {
                                licenseNode2.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "country", license.Licensee.Country));
                            }

                            child.AppendChild(licenseNode2);

                            // Built with xmlDoc.CreateNode directly, in the same namespace that
                            // CreateNode uses.
                            if (license.Licensee.MachineNames.Count > 0)
                            {
                                XmlNode machineNamesNode = xmlDoc.CreateNode(XmlNodeType.Element, "MachineNames", m_Namespace);

                                for (int ii=0; ii<license.Licensee.MachineNames.Count; ii++)
                                {
                                    XmlNode machineNameNode = xmlDoc.CreateNode(XmlNodeType.Element, "MachineName", m_Namespace);
                                    machineNameNode.InnerText = license.Licensee.MachineNames[ii];
                                    machineNamesNode.AppendChild(machineNameNode);
                                }

                                child.AppendChild(machineNamesNode);
                            }

                            licenseNode.AppendChild(child);
                        }

                        child = this.CreateNode(xmlDoc, "LicensedSoftware", "");
                        child.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "name", license.LicensedSoftware.Name));
                        // majorVersion is always written, because ParseLicenseNode cannot read a
                        // LicensedSoftware element without it.
                        child.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "majorVersion", license.LicensedSoftware.MajorVersion.ToString()));

                        if (license.LicensedSoftware.AssemblyName.Length > 0)
                        {
                            child.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "assemblyName", license.LicensedSoftware.AssemblyName));
                        }

                        if (license.LicensedSoftware.AssemblyPublicKeyToken.Length > 0)
                        {
                            child.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "assemblyPublicKeyToken", license.LicensedSoftware.AssemblyPublicKeyToken));
                        }

                        if (license.LicensedSoftware.TypeString.Length > 0)
                        {
                            child.Attributes.SetNamedItem(CreateAttribute(xmlDoc, "typeString", license.LicensedSoftware.TypeString));
                        }

                        licenseNode.AppendChild(child);

                        // Domains is left out when the list is empty; each Url element holds one
                        // entry as text.
                        if (license.UrlList.Count > 0)
                        {
                            child = this.CreateNode(xmlDoc, "Domains", "");
                            for (int ii = 0; ii < license.UrlList.Count; ii++)
                            {
                                licenseNode2 = this.CreateNode(xmlDoc, "Url", license.UrlList[ii]);
                                child.AppendChild(licenseNode2);
                            }
                            licenseNode.AppendChild(child);
                        }


                        root.AppendChild(licenseNode);
                    }
                }

                return xmlDoc.OuterXml;
            }
        }

    }

    /// <summary>
    /// Ordered store for parsed licenses. Only the same assembly or a subclass can create it or add
    /// to it, while Count and the indexer are public.
    /// </summary>
    class CLicenseList
    {
        private ArrayList m_List = new ArrayList();

        protected internal CLicenseList()
        {

        }

        public int Count
        {
            get
            {
                return m_List.Count;
            }
        }

        protected internal void Add(CLicense license)
        {
            m_List.Add(license);
        }

        /// <summary>
        /// Returns null instead of throwing for an index at or past Count, for a negative index,
        /// whose ArrayList exception is swallowed, and for a stored null.
        /// </summary>
        public CLicense this[int index]
        {
            get
            {
                CLicense license = null;

                try
                {
                    if (index < this.Count)
                    {
                        object obj = null;
                        obj = m_List[index];
                        if (obj != null)
                        {
                            license = (CLicense)obj;
                        }
                    }
                }
                catch
                {
                }

                return license;
            }
        }
    }
}
