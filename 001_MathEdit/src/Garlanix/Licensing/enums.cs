/*
 * Plain enumerations for license kinds, licensed products and license error codes.
 */
namespace Garlanix.Licensing
{
	/// <summary>
	/// None of these enums sets explicit values, so each member's number is its position. The first
	/// member is 0 and is the default of an unset field.
	/// </summary>
	public enum enumLicenseTypes
	{
		Unspecified, Evaluation, Developer, Developer_Site, User, WebServer, WindowsForms_Distribution,
		Web_Distribution
	}

	public enum enumLicensedSoftwareTypes
	{
		Unspecified, MathMLControl, MathMLRenderer, EquationServer, SciWriter, CMS_Server, CMS_Client,
		MathEditor
	}

	public enum enumErrorCode
	{
		Unspeficied, License_NotValid, License_HasInvalidDistributionLicense
	}
}
