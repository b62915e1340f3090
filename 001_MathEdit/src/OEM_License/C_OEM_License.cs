/*
 * Holds the five values of an OEM license and the key string that encodes them. The key is built
 * by wrapping the values in a small XML document and passing it to MathEdit.CEncryption; the
 * reverse path decrypts a key and reads the values back. A key can come from the values, from a
 * string, or from a file written by save, which stores each key byte after a filler byte. Setting
 * Product or Assembly rebuilds the key at once.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;

namespace OEM_License
{
    public class C_OEM_License
    {
        public string Company
        {
            get
            {
                return m_Company;
            }
        }

        public string Product
        {
            get
            {
                return m_Product;
            }
            set
            {
                m_Product = value;
                calcLicense();
            }
        }

        public string Assembly
        {
            get
            {
                return m_Assembly;
            }
            set
            {
                m_Assembly = value;
                calcLicense();
            }
        }

        public string s4sCompany
        {
            get
            {
                return m_s4s_Company;
            }
        }

        public string s4sProduct
        {
            get
            {
                return m_s4s_Product;
            }
        }

        /// <summary>
        /// True only when both s4s values equal the two literals below exactly, case included.
        /// Company, Product and Assembly play no part.
        /// </summary>
        public bool Valid
        {
            get
            {
                bool bValid = false;
                if (m_s4s_Company == "garlanix") 
                {
                    if (m_s4s_Product == "MathML .NET Control") 
                    {
                        bValid = true;
                    }
                }
                return bValid;
            }
        }

        public string License
        {
            get
            {
                return m_LicenseKey;
            }
        }

        private string m_Company = "";
        private string m_Product = "";
        private string m_Assembly = "";

        private string m_s4s_Company = "";
        private string m_s4s_Product = "";

        private string m_LicenseKey = "";

        public C_OEM_License(string sCompany, string sProduct, string sAssembly, string s_s4s_Company, string s_s4s_Product)
        {
            m_Company = sCompany;
            m_Product = sProduct;
            m_Assembly = sAssembly;
            m_s4s_Company = s_s4s_Company;
            m_s4s_Product = s_s4s_Product;
            calcLicense();
        }

        /// <summary>
        /// Concatenates the values into lic/c/p/a/sc/sp elements as plain text and stores the
        /// encrypted result. If anything throws, the previous key is kept.
        /// </summary>
        private void calcLicense()
        {
            try
            {
                string xml = "";
                xml = "<lic>";
                xml += "<c>" + m_Company + "</c>";
                xml += "<p>" + m_Product + "</p>";
                xml += "<a>" + m_Assembly + "</a>";
                xml += "<sc>" + m_s4s_Company + "</sc>";
                xml += "<sp>" + m_s4s_Product + "</sp>";
                xml += "</lic>";

                MathEdit.CEncryption enc = new MathEdit.CEncryption();
                this.m_LicenseKey = enc.Encrypting(xml);

            }
            catch
            {
            }
        }

        /// <summary>
        /// Stores the given key unchanged, then fills the fields from its decrypted XML. Unlike
        /// load, this constructor lets any exception from decryption or parsing propagate.
        /// </summary>
        public C_OEM_License(string key)
        {
            this.m_LicenseKey = key;
            string xml = "";
            MathEdit.CEncryption enc = new MathEdit.CEncryption();
            xml = enc.Decrypting(key);
            loadFromXML(xml);
        }

        /// <summary>
        /// Joins path and file name with a backslash. load swallows every failure, so a missing or
        /// unreadable file leaves the five values empty.
        /// </summary>
        public C_OEM_License(string sPath, string sFile)
        {
            this.load(sPath + "\\" + sFile);
        }

        /// <summary>
        /// All five elements must exist, otherwise SelectSingleNode returns null and reading
        /// InnerXml throws. Values are taken as inner markup.
        /// </summary>
        private void loadFromXML(string sXML)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(sXML);
            XmlNode node;
            node = doc.SelectSingleNode("/lic/c");
            m_Company = node.InnerXml.ToString();
            node = doc.SelectSingleNode("/lic/p");
            m_Product = node.InnerXml.ToString();
            node = doc.SelectSingleNode("/lic/a");
            m_Assembly = node.InnerXml.ToString();
            node = doc.SelectSingleNode("/lic/sc");
            m_s4s_Company = node.InnerXml.ToString();
            node = doc.SelectSingleNode("/lic/sp");
            m_s4s_Product = node.InnerXml.ToString();
        }

        /// <summary>
        /// Writes two bytes per key byte: a filler from Random seeded with the position, then the
        /// key byte, so a 3-byte key gives a 6-byte file. FileMode.Create replaces any existing
        /// file.
        /// </summary>
        public void save(string sFile)
        {
            FileStream file = new FileStream(sFile, FileMode.Create, FileAccess.Write);
            byte[] bOrigContent = System.Text.Encoding.UTF8.GetBytes(this.m_LicenseKey);

            for (int c = 0; c < bOrigContent.Length; c++)
            {
                // Seeding with the position gives the same filler at each position on every save.
                Random r = new Random(c);
                Int32 iRand = r.Next(255); // generate a random number.
                file.WriteByte(Convert.ToByte(iRand));
                file.WriteByte(bOrigContent[c]);
            }
            file.Close();
        }

        /// <summary>
        /// Keeps the bytes at odd positions, where save put the key bytes. For file bytes f0 k0 f1
        /// k1, counter is 0 at positions 0 and 2 and 1 at positions 1 and 3, so k0 and k1 land at
        /// indexes 0 and 1.
        /// </summary>
        public void load(string sFile)
        {
            try
            {
                FileStream file = new FileStream(sFile, FileMode.Open, FileAccess.Read);
                byte[] bOldContent = new byte[file.Length];
                byte[] bContent = new byte[file.Length / 2];
                file.Read(bOldContent, 0, (int)file.Length);
                file.Close();

                string sResult = "";
                int counter = 0;
                for (int c = 0; c < bOldContent.Length; c++)
                {
                    if (counter == 1)
                    {
                        bContent[c / 2] = bOldContent[c];
                    }

                    if (counter == 0)
                    {
                        counter++;
                    }
                    else
                    {
                        counter--;
                    }
                }
                sResult = System.Text.Encoding.UTF8.GetString(bContent, 0, bContent.Length);
                this.m_LicenseKey = sResult;

                MathEdit.CEncryption enc = new MathEdit.CEncryption();
                string xml = "";
                xml = enc.Decrypting(sResult);
                loadFromXML(xml);
            }
            catch (Exception)
            {
            }
            catch
            {
            }
        }

        /// <summary>
        /// Lists the five values, each in square brackets on its own line, with a newline after the
        /// last one.
        /// </summary>
        public string info()
        {
        	string returnValue = "";
        	string crlf = Environment.NewLine;
        	
        	returnValue += "Company: [" + m_Company + "]";
        	returnValue += crlf;
        	returnValue += "Product: [" + m_Product + "]";
        	returnValue += crlf;
        	returnValue += "Assembly: [" + m_Assembly + "]";
        	returnValue += crlf;
        	returnValue += "s4s Company: [" + m_s4s_Company + "]";
        	returnValue += crlf;
        	returnValue += "s4s Product: [" + m_s4s_Product + "]";
        	returnValue += crlf;
        	
        	return returnValue;
    	}
    }
}
