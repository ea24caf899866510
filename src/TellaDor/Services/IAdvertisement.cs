/*
 * Declares a disposable service that takes an ad configuration and records ad uses.
 */
using System;

namespace TellaDor.Services
{
	public interface IAdvertisement : IService, IDisposable
	{
		void Configure(IAdConfiguration configuration);
		void SaveAdUse(IAdUseInfo adInfo);
	}
}
