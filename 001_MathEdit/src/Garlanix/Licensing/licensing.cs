/*
 * Immutable records that describe a software license: CLicense ties a licensor, a licensee with
 * its machine names and product, the licensed software and its dates together. Static
 * type2Name/name2Type pairs translate license and software enum values to fixed display strings
 * and back. The string lists CUrlList and CMachineNames wrap an ArrayList and return "" rather
 * than throw for bad indexes. CCryptoProviderSingelton holds one process-wide RSA provider loaded
 * with a public key and built once by its static constructor. CLicensingExeption carries an
 * enumErrorCode for licensing failures.
 */
using System;
using System.ComponentModel;

namespace Garlanix.Licensing
{
	/// <summary>
	/// The constructor fixes every value, and all of them are exposed read-only; only the contents
	/// of UrlList can change afterwards.
	/// </summary>
	internal class CLicense
	{
		#region constructors and destructors

		public CLicense(System.DateTime PurchaseDate, CLicensedSoftware LicensedSoftware, enumLicenseTypes LicenseType, System.DateTime ExpireDate, CLicensor Licensor, CLicensee Licensee)
		{
			m_PurchaseDate = PurchaseDate;
			m_LicensedSoftware = LicensedSoftware;
			m_LicenseType = LicenseType;
			m_ExpireDate = ExpireDate;
			m_Licensor = Licensor;
			m_Licensee = Licensee;
			// Replaces the null field initializer, so UrlList is never null on a constructed
			// license and starts empty for callers to fill through Add.
			m_UrlList = new CUrlList();
		}

		#endregion
		#region member variables

		private CLicensor m_Licensor;
		private CLicensee m_Licensee;
		private enumLicenseTypes m_LicenseType; //computer, web, user
		private System.DateTime m_ExpireDate = new System.DateTime();
		private System.DateTime m_PurchaseDate = new System.DateTime();
		private CLicensedSoftware m_LicensedSoftware;

		private CUrlList m_UrlList = null;
 		#endregion
		#region static methodes


		/// <summary>
		/// Maps each named license type to its display string; Unspecified, and any value without a
		/// case, falls to the default and yields "Unspecified".
		/// </summary>
		protected internal static string type2Name(enumLicenseTypes type)
		{
			switch(type)
			{
				case enumLicenseTypes.Developer:
					return "Developer License";
				case enumLicenseTypes.Developer_Site:
					return "Developer Site License";
				case enumLicenseTypes.Evaluation:
					return "Evaluation License";
				case enumLicenseTypes.WindowsForms_Distribution:
					return "Distribution License (for Windows.Forms Applications)";
				case enumLicenseTypes.Web_Distribution:
					return "Distribution License (for Web Applications)";
				case enumLicenseTypes.WebServer:
					return "Web Server License";
				case enumLicenseTypes.User:
					return "User License";
				default:
					return "Unspecified";
			}
		}
		/// <summary>
		/// Reverses type2Name with an exact, case-sensitive match, so "developer license" or a
		/// string with extra spaces returns Unspecified, while every string type2Name produces for
		/// a named type maps back to that same type.
		/// </summary>
		protected internal static enumLicenseTypes name2Type(string name)
		{	

			switch(name)
			{
				case "Developer License":
					return enumLicenseTypes.Developer;
				case "Developer Site License":
					return enumLicenseTypes.Developer_Site;
				case "User License":
					return enumLicenseTypes.User;
				case "Evaluation License":
					return enumLicenseTypes.Evaluation;
				case "Distribution License (for Windows.Forms Applications)":
					return enumLicenseTypes.WindowsForms_Distribution;
				case "Distribution License (for Web Applications)":
					return enumLicenseTypes.Web_Distribution;
				case "Web Server License":
					return enumLicenseTypes.WebServer;
				
			}
			return enumLicenseTypes.Unspecified;
		}
		
		#endregion
		#region properties

		public CUrlList UrlList
		{
			get{return m_UrlList;}
		}


		public CLicensedSoftware LicensedSoftware
		{
			get{return m_LicensedSoftware;}
		}

		public enumLicenseTypes Type
		{
			get{return m_LicenseType;}
		}

		public System.DateTime ExpireDate
		{
			get{return m_ExpireDate;}
		}

		public System.DateTime PurchaseDate
		{
			get{return m_PurchaseDate;}
		}
		

		public CLicensor Licensor
		{
			get{return m_Licensor;}
		}

		public CLicensee Licensee
		{
			get{return m_Licensee;}
		}

		#endregion
	
	} //end class CLicense

	/// <summary>
	/// Ordered list of allowed URL strings; Add, the indexer and IsAllowedUrl swallow exceptions
	/// instead of passing them on.
	/// </summary>
	internal class CUrlList
	{
		private System.Collections.ArrayList m_UrlList = new System.Collections.ArrayList();

		public CUrlList(){}

		public void Add(string url)
		{
			try
			{
				m_UrlList.Add(url);
			}
			catch{}
		}


		/// <summary>
		/// Case-insensitive substring test: it returns true when the given url occurs anywhere
		/// inside a stored entry, not only on a full match. For example, with "SERVER/APP" stored,
		/// "server" and "App" both return true, while "SERVER/APP/X" returns false. A null url, or
		/// a null entry reached first, throws inside the try and ends in false, even if a later
		/// entry would match.
		/// </summary>
		public bool IsAllowedUrl(string url)
		{
			try
			{
				for(int i=0; i<m_UrlList.Count; i++)
				{
					string listurl = (string)m_UrlList[i];
					if(listurl.ToUpper().IndexOf(url.ToUpper()) != -1)
					{
						return true;
					}
				}
			}
			catch{}
			return false;
		}

		/// <summary>
		/// Only the upper bound is checked here; a negative index makes the ArrayList throw, which
		/// is caught, so both out-of-range cases return "".
		/// </summary>
		public string this[int index]
		{
			get
			{
				if(index < m_UrlList.Count)
				{
					try
					{
						return (string)m_UrlList[index];
					}
					catch{}
				}
				return "";
			}
		}

		protected internal int Count
		{
			get
			{
				return m_UrlList.Count;
			}
		}
	
	}


	/// <summary>
	/// Holds the issuing company and its URL exactly as given; nothing is validated.
	/// </summary>
	internal class CLicensor
	{
		#region constructors and destructors

		protected internal CLicensor(string company, string url)
		{
			m_Company = company;
			m_URL = url;
		}

		#endregion
		#region member variables

		private string m_Company = "";
		private string m_URL = "";
	
		#endregion
		#region properties

		public string Company
		{
			get{return m_Company;}
		}	
	
		public string URL
		{
			get{return m_URL;}
		}	

		#endregion
	} //end class Licensor

	/// <summary>
	/// Names a licensee's product and its assembly identity; the parameterless constructor leaves
	/// all three values as empty strings.
	/// </summary>
	internal class CLicenseesProduct
	{
		#region member variables

		private string m_Product = "";
		private string m_AssemblyName = "";
		private string m_AssemblyPublicKeyToken = "";

		#endregion
		#region constructors and destructors

		public CLicenseesProduct()
		{
		}

		public CLicenseesProduct(	string product, 
									string assembly_name, 
									string assembly_publicKeyToken	)
		{
			m_Product = product;
			m_AssemblyName = assembly_name;
			m_AssemblyPublicKeyToken = assembly_publicKeyToken;
		}
		#endregion
		#region properties

		public string Product
		{
			get{return m_Product;}
		}

		public string AssemblyName
		{
			get{return m_AssemblyName;}
		}

		public string AssemblyPublicKeyToken
		{
			get{return m_AssemblyPublicKeyToken;}
		}
		#endregion
	} 

	//Licensee
	internal class CLicensee
	{
		#region member variables

		private string m_Company = "";
		private string m_FirstName = "";
		private string m_LastName = "";
		private string m_Street = "";
		private string m_PostalCode = "";
		private string m_City = "";
		private string m_State = "";
		private string m_Country = "";
		/// <summary>
		/// The constructor replaces this default with whatever it receives, so MachineNames is null
		/// if null is passed in.
		/// </summary>
		private CMachineNames m_MachineNames = new CMachineNames();
		private string m_URL = "";
		/// <summary>
		/// Starts as an empty product and is the only member that can be replaced after
		/// construction, through the Product setter.
		/// </summary>
		private CLicenseesProduct m_Product = new CLicenseesProduct();

		#endregion
		#region constructors and destructors

		protected internal CLicensee(string company, string firstName, string lastName, string street, string postalCode, string city, string state, string country, string url, CMachineNames machineNames)
		{
			m_Company = company;
			m_FirstName = firstName;
			m_LastName = lastName;
			m_Street = street;
			m_PostalCode = postalCode;
			m_City = city; 
			m_Country = country;
			m_State = state;
			m_URL = url;
			m_MachineNames = machineNames;
		}

		#endregion
		#region properties

		public string Company
		{
			get{return m_Company;}
		}
	
		public string URL
		{
			get{return m_URL;}
		}
	
		public CMachineNames MachineNames
		{
			get{return m_MachineNames;}
		}
	
		public string FirstName
		{
			get{return m_FirstName;}
		}
	
		public string Street
		{
			get{return m_Street;}
		}
				
		public string PostalCode
		{
			get{return m_PostalCode;}
		}
		
		public string City
		{
			get{return m_City;}
		}
		
		public string State
		{
			get{return m_State;}
		}
		
		public string Country
		{
			get{return m_Country;}
		}
		
		public string LastName
		{
			get{return m_LastName;}
		}

		public CLicenseesProduct Product
		{
			get{return m_Product;}
		
			set	
				{
				m_Product = value;
				}
		}

		#endregion

	} 

	/// <summary>
	/// Growable list of machine names; Count and the indexer read the same ArrayList that Add
	/// appends to, and duplicates are kept.
	/// </summary>
	internal class CMachineNames
	{
		#region constructors and destructors

		#endregion
		#region member variables

		#endregion
		#region properties

		#endregion

		#region methodes

		//methods to get the machines
		internal int Count
		{
			get{return m_List.Count;}
		}

		internal void Add(string machineName)
		{												 
			m_List.Add(machineName);
		}

		internal string this[int index]
		{
			get
			{
				string machine = "";
				
				// Both bounds are checked, so an index of -1 or of Count returns "" instead of
				// throwing.
				if(index >= 0 && index < m_List.Count)
				{
					machine = (string)m_List[index];
				}
				return machine;
			}
		}


		private System.Collections.ArrayList m_List = new System.Collections.ArrayList();
		#endregion
	} 


	/// <summary>
	/// Identifies the licensed product by enum type, version and assembly identity; Name is derived
	/// from the enum through type2Name, independently of the stored TypeString.
	/// </summary>
	internal class CLicensedSoftware
	{
		protected internal static string type2Name(enumLicensedSoftwareTypes type)
		{
			switch(type)
			{
				case enumLicensedSoftwareTypes.MathMLControl:
					return "MathML .NET Control";
				case enumLicensedSoftwareTypes.MathMLRenderer:
					return "MathML Renderer";
				case enumLicensedSoftwareTypes.EquationServer:
					return "Equation Server";
				case enumLicensedSoftwareTypes.SciWriter:
					return "SciWriter";
				case enumLicensedSoftwareTypes.CMS_Server:
					return "garlanix CMS Server";
				case enumLicensedSoftwareTypes.CMS_Client:
					return "garlanix CMS Client";
				case enumLicensedSoftwareTypes.MathEditor:
					return "garlanix.MathEditor";
				default:
					return "Unspecified";
			}
		}
		/// <summary>
		/// Exact, case-sensitive reverse of type2Name; any other string returns Unspecified.
		/// </summary>
		protected internal static enumLicensedSoftwareTypes name2Type(string name)
		{
			switch(name)
			{
				case "MathML .NET Control":
					return enumLicensedSoftwareTypes.MathMLControl;
				case "MathML Renderer":
					return enumLicensedSoftwareTypes.MathMLRenderer;
				case "Equation Server":
					return enumLicensedSoftwareTypes.EquationServer;
				case "SciWriter":
					return enumLicensedSoftwareTypes.SciWriter;
				case "garlanix CMS Server":
					return enumLicensedSoftwareTypes.CMS_Server;
				case "garlanix CMS Client":
					return enumLicensedSoftwareTypes.CMS_Client;
				case "garlanix.MathEditor":
					return enumLicensedSoftwareTypes.MathEditor;
			}
			return enumLicensedSoftwareTypes.Unspecified;
		}		

		private enumLicensedSoftwareTypes m_Type = enumLicensedSoftwareTypes.Unspecified;
		private System.Version m_Version = new System.Version();
		private string m_AssemblyName = "";
		private string m_AssemblyPublicKeyToken = "";
		private string m_TypeString = "";
		#region constructors and destructors

		protected internal CLicensedSoftware(enumLicensedSoftwareTypes type, System.Version version,
			string assemblyName, string assemblyPublicKeyToken, string typeString)
		{
			m_Type = type;
			m_Version = version;
			m_AssemblyName = assemblyName;
			m_AssemblyPublicKeyToken = assemblyPublicKeyToken;
			m_TypeString = typeString;
		}

		#endregion
		#region properties
		public string TypeString
		{
			get{return m_TypeString;}
		}
		
		public enumLicensedSoftwareTypes Type
		{
			get{return m_Type;}
		}
		
		public string Name
		{
			get{return type2Name(m_Type);}
		}

		public string AssemblyName
		{
			get{return m_AssemblyName;}
		}

		public string AssemblyPublicKeyToken
		{
			get{return m_AssemblyPublicKeyToken;}
		}

		/// <summary>
		/// Returns the whole stored Version, not only its Major component.
		/// </summary>
		public System.Version MajorVersion
		{
			get{return m_Version;}
		}

		#endregion

	}

	/// <summary>
	/// This class gets the RSA CryptoProvider instantiated with the public key.
	/// </summary>
	internal class CCryptoProviderSingelton
	{
		#region member variables

		/// <summary>
		/// Every caller of GetInstance shares this provider; it stays null only if creating the
		/// provider throws.
		/// </summary>
		protected internal System.Security.Cryptography.RSACryptoServiceProvider CryptoServiceProvider = null;

		#endregion
		#region constructors and destructors

		private CCryptoProviderSingelton()
		{
			//try to initiate the default key
			try
			{
				CryptoServiceProvider = new System.Security.Cryptography.RSACryptoServiceProvider();

				string k = @"<RSAKeyVal"
							+@"ue><Modulu"
							+@"s>16KDZxFd"
							+@"/+LM6GxgUy"
							+@"chma6WUlu2"
							+@"7L1VyN2lqW"
							+@"YU0zaCSWmD"
							+@"DlEcrF93ZM"
							+@"RbW6o+vjh6"
							+@"2aNCnsjHsL"
							+@"wE77Y5Bd85"
							+@"eOdCsntlf8"
							+@"f94Axr7OvS"
							+@"gwD+Q2ZLt/"
							+@"IsHZtNwUSy"
							+@"IWmPkb6ZPl"
							+@"lFIksAjw1u"
							+@"zYTVT/wJ00"
							+@"tiCHrj0OQE"
							+@"sGs=</Modu"
							+@"lus><Expon"
							+@"ent>AQAB</"
							+@"Exponent><"
							+@"/RSAKeyVal"
							+@"ue>";

				// Loads public key parameters only, so this provider can verify signatures or
				// encrypt but holds no private key; any failure here is swallowed, which leaves
				// the provider without this key.
				CryptoServiceProvider.FromXmlString(k);
			}
			catch{}
		}
		#endregion
		#region properties

		private static readonly CCryptoProviderSingelton instance;	
		
		#endregion

		#region methods

		public static CCryptoProviderSingelton GetInstance()
		{
			return instance;
		}
		
		#endregion
		/// <summary>
		/// The static constructor runs once, before the type is first used, so every GetInstance
		/// call returns the same object.
		/// </summary>
		static CCryptoProviderSingelton()
		{
			instance = new CCryptoProviderSingelton();
		}
	}

	/// <summary>
	/// Carries an enumErrorCode for callers to inspect; the base exception message is left at its
	/// default.
	/// </summary>
	internal class CLicensingExeption : System.Exception
	{

		#region constructors and destructors

		protected internal CLicensingExeption(enumErrorCode errorCode)
		{
			this.m_ErrorCode = errorCode;
		}

		#endregion
		#region member variable

		private enumErrorCode m_ErrorCode = enumErrorCode.Unspeficied;

		#endregion
		#region properties

		public enumErrorCode ErrorCode
		{
			get{return m_ErrorCode;}
		}
		#endregion
	}
}
//end namespace Licensing
