namespace TellaDor.Services
{
	/// <summary>
	/// What the advertisement service is configured with before it records any use.
	/// </summary>
	public interface IAdConfiguration
	{
	}

	/// <summary>
	/// One use of an advertisement, recorded by the advertisement service.
	/// </summary>
	public interface IAdUseInfo
	{
	}
}
