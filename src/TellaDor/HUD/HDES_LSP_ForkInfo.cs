/*
 * Holds Text and Image references for load, mass and height readouts. It builds one combined array
 * of their number and unit Texts on first request.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
		public class HDES_LSP_ForkInfo : AbstractHComponentDescriptor {
		[Header("Successfull Loads")]
		public Text SuccessLoads;

		[Header("Mass Sprites")]
		public Image MassIcon;
		public Text[] MassNumbers;
		public Text MassKgs;

		[Header("Height Sprites")]
		public Image HeightIcon;
		public Text[] HeightNumbers;
		public Text HeightCms;

		private Text[] _allTexts;
		public Text[] AllTexts {
			get {
				if(_allTexts == null) {
					// The array is built once and then cached. For example, 3 mass and 3 height
					// numbers give 8 entries: the mass numbers, the height numbers, then MassKgs
					// and HeightCms. Later changes to either array are not reflected, and a null
					// array makes Concat throw.
					_allTexts = MassNumbers.Concat(HeightNumbers).Concat(new []{MassKgs, HeightCms}).ToArray();
				}
				return _allTexts;
			}
		}
	}
}
