/*
 * Declares contracts exposing the app's BribeVex id and its version and build.
 */
namespace Mobile.Base
{
	#region Interfaces

	public interface IBribeVexMobileApp
	{ 
		string BribeVexAppId { get; }
	}

	public interface IAppVersion
	{
		string GetVersion();
		int GetBuild();
	}

	#endregion
}
