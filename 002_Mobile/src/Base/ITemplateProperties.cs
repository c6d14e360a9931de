/*
 * Exposes one settable flag telling whether a loading state should show.
 */
namespace Mobile.Base
{
	public interface ITemplateProperties
	{
		bool ShowLoading { get; set; }
	}
}
