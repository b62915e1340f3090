/*
 * License provider for MathMLControl. GetLicense first accepts a distribution key saved in the
 * license context at runtime. Otherwise it falls back to the XML license file under
 * CLicensing_AssemblyInfo.sInstallPath and checks its developer or user license against the
 * current machine name. When a developer file also holds a distribution license, the design-time
 * check saves that license string into the context, and the runtime path later reads it back. A
 * granted license is a CMathMLControl_License with an empty key; null means no license was
 * granted.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.ComponentModel;
using Garlanix.Licensing;
using MathEdit;

namespace MathMLControl
{
	#region class CMathMLControl_License
	/// <summary>
	/// Summary description for MathMLControl_License.
	/// </summary>
	public class CMathMLControl_License : License
	{
		#region constructor and destructor

		/// <summary>
		/// Only stores the key and the usage mode; nothing is checked here.
		/// </summary>
		public CMathMLControl_License(string key,  LicenseUsageMode licenseUsageMode)
		{
			m_LicenseUsageMode = licenseUsageMode;
			m_Key = key; 		
		}
		#endregion
		#region methods
		public override void Dispose()
		{
			// nothing need to be done here
		}
		#endregion
		#region properties
		public LicenseUsageMode LicenseMode
		{
			get
			{
				return m_LicenseUsageMode;
			}
		}
		public override string LicenseKey 
		{
			get
			{

				return m_Key;
			}
		}
		#endregion
		#region member variables

		private LicenseUsageMode m_LicenseUsageMode;
		private string m_Key = "";

		#endregion
	}
	#endregion
	#region class x3
	public class x3 : LicenseProvider
	{	
		private bool m_Trace = TRACE.TRACE_MODE.bTrace;

		public x3(){}

		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			CMathMLControl_License lic = null;

			#region Licensing

			bool bIsValidLicense = false;
			bool bIsValidUserLicense = false;

			// This line is outside the try block: instance must be a MathMLControl, otherwise the
			// cast, or a null instance, throws out of GetLicense.
			Assembly controlAssembly = ((MathMLControl)instance).MathMLControlAssembly;

			try
			{	
				#region get distribution licened software reference
				bool bDistribution = false;

				try
				{
					// Only a runtime context can carry a key saved at design time; any failure in
					// this block is ignored and falls through to the license file.
					if(context != null && context.UsageMode == LicenseUsageMode.Runtime)
					{
						string key = context.GetSavedLicenseKey(type, null);

						if(key != null && key.Length > 0)
						{
							//extract the licensed software from the license string
							CLicensing distributionLicensing = new CLicensing(key, LicenseUsageMode.Runtime, false, "", controlAssembly, Assembly.GetCallingAssembly(), false);
								
							if(distributionLicensing != null && distributionLicensing.DistributionLicense)
							{
								CLicense _lic = distributionLicensing.getLicense(enumLicenseTypes.WindowsForms_Distribution);

								// Accepts the saved key only when its Windows Forms distribution
								// license names this control's software, compared by display
								// string.
								if(_lic != null && _lic.LicensedSoftware.Name == CLicensedSoftware.type2Name(enumLicensedSoftwareTypes.MathMLControl))
								{
									bDistribution = true;
									
									// It's the right software
									lic = new CMathMLControl_License("", context.UsageMode);
									// These are static fields, so the values persist for the whole
									// process and a later grant overwrites them.
									CLicensing_AssemblyInfo.sLicenseType = "OEM/Redistribution License";

									CLicensing_AssemblyInfo. Company = _lic.Licensee.Company;
									CLicensing_AssemblyInfo. Product = _lic.Licensee.Product.Product;
								}
							}
						}
					}
				}
				catch{}
		
				// A distribution grant returns at once and skips the license file.
				if(bDistribution && lic != null)
				{
					return lic;
				}				
				#endregion

				#region get User and Developer Licensed software reference
				string licensefile = CLicensing_AssemblyInfo.sInstallPath+@"\MathMLControl_License.xml";
					
				if(File.Exists(licensefile))
				{
					XmlDocument doc = new XmlDocument();
					string sResultDocument = "";

					//load content via Doc
					doc.Load(licensefile);
					sResultDocument = doc.OuterXml;

					CLicensing licensing = new CLicensing(sResultDocument, context.UsageMode, false, "", controlAssembly, Assembly.GetCallingAssembly(), false);	

					if(licensing != null)
					{
						#region Check Euqation Editor License

						if(licensing.DeveloperLicense)
						{							

							CLicense _lic = null;

							//Check license file for softwarename
							_lic = licensing.getLicense(enumLicenseTypes.Developer);

							if(_lic != null)
							{							
								if(_lic.LicensedSoftware.Name == CLicensedSoftware.type2Name(enumLicensedSoftwareTypes.MathMLControl))
								{
									//check if valid for current machine
									
									string value = System.Environment.MachineName.Trim().ToUpper();									
										
									// Machine names are trimmed and upper-cased on both sides
									// before an exact comparison, so a listed " devbox " matches a
									// machine named "DevBox"; the first match ends the search.
									for(int i=0; i<_lic.Licensee.MachineNames.Count; i++)
									{
										if(_lic.Licensee.MachineNames[i].Trim().ToUpper() == value)	
										{
																						
											bIsValidLicense = true;
											break;
										}									
									}
								}

								//check for distribution license
								if(licensing.DistributionLicense)
								{														
									CLicense _lic1 = null;

									//Check license file for softwarename
									_lic1 = licensing.getLicense(enumLicenseTypes.WindowsForms_Distribution);

									if(_lic1 != null)							
									{								
										if(_lic1.LicensedSoftware.Name == CLicensedSoftware.type2Name(enumLicensedSoftwareTypes.MathMLControl))
										{									
											//check if valid for current machine

											string value = System.Environment.MachineName.Trim().ToUpper();										
												
											for(int i=0; i<_lic.Licensee.MachineNames.Count; i++)
											{
												if(_lic.Licensee.MachineNames[i].Trim().ToUpper() == value)											
												{
													// The key is saved only at design time, so that the
													// runtime branch above can retrieve it through
													// GetSavedLicenseKey.
													if(context.UsageMode == LicenseUsageMode.Designtime)
													{
														//the distribution string is stored at design time only
														context.SetSavedLicenseKey(type, licensing.Distribution_LicenseString);
													}
													break;
												}									
											}
										}
									}
								}
							}
						}
						#endregion
						#region Check User MathMLControl License

						else if(licensing.UserLicense)
						{						

							// Reached only when the file holds no developer license; a user
							// license grants use only on its listed machines, checked the same
							// way.
							CLicense _lic = null;

							//Check license file for softwarename
							_lic = licensing.getLicense(enumLicenseTypes.User);

							if(_lic != null && _lic.LicensedSoftware.Name == CLicensedSoftware.type2Name(enumLicensedSoftwareTypes.MathMLControl))
							{							
								//check if valid for current machine

								string value = System.Environment.MachineName.Trim().ToUpper();									

								for(int i=0; i<_lic.Licensee.MachineNames.Count; i++)
								{
									if(_lic.Licensee.MachineNames[i].Trim().ToUpper() == value)	
									{								
										bIsValidUserLicense = true;
										break;
									}									
								}
							}
						}//end else if(licensing.UserLicense)
						#endregion
					} //end licensing != null
				}//end if(File.Exists(licensefile))
				#endregion
			}
			catch{}


			//tell the host application that it is ok to have an instance
			if(bIsValidLicense || bIsValidUserLicense)
			{
				// Any exception in the checks above is swallowed and leaves both flags as they
				// were, so a failure part-way yields null rather than an error.
				lic = new CMathMLControl_License("", context.UsageMode);
			}
			
			#endregion
			return lic;
		}

		protected virtual bool IsKeyValid(string key, Type type) 
		{			
			if(key != null)
			{
				bool bValid = true;
				return bValid;
			}
			return false;
		}
	}
	#endregion
}
