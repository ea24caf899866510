using UnityEngine;
using UnityEngine.UI;
using VehicleDatabase;

namespace TellaDor.HUD
{
	/// <summary>
	/// Trailer lamps of the dashboard: on a truck the fifth wheel shows locked or unlocked; a bus
	/// has no fifth wheel, so its panels skip those lamps.
	/// </summary>
	public class TrailerHandler
	{
		private HDES_TP_Trailer _descriptor;

		/// <summary>
		/// True for a bus, which tows no trailer on a fifth wheel.
		/// </summary>
		public bool IsBus { get; private set; }

		public TrailerHandler(HDES_TP_Trailer descriptor, UserVehicleHelper userVehicleHelper)
		{
			_descriptor = descriptor;
			IsBus = userVehicleHelper != null && userVehicleHelper.IsBus();
		}

		/// <summary>
		/// Lights the locked or the unlocked lamp, and the lock lamp with the locked one.
		/// </summary>
		public void DrawLockSubject(bool locked)
		{
			SetActive(_descriptor.LockedSubject, locked);
			SetActive(_descriptor.LockSubject, locked);
			SetActive(_descriptor.UnlockedSubject, !locked);
		}

		/// <summary>
		/// Turns the fifth wheel lamps off, as with the key off.
		/// </summary>
		public void DeactivateLockSubject()
		{
			SetActive(_descriptor.LockedSubject, false);
			SetActive(_descriptor.LockSubject, false);
			SetActive(_descriptor.UnlockedSubject, false);
		}

		/// <summary>
		/// Only the alpha changes, to 1 or 0, and the RGB tint is kept; a lamp the panel lacks is
		/// skipped.
		/// </summary>
		public void SetActive(Image sprite, bool set)
		{
			if (ObjectUtil.IsNull(sprite))
				return;

			Color colorNew = sprite.color;
			colorNew.a = set ? 1 : 0;
			sprite.color = colorNew;
		}
	}
}
