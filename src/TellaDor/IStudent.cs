/*
 * A student record with fingerprint data. It holds the photo both as a string and as a Texture2D,
 * the name, gender and age codes beside the typed Gender and Age, ZIP, ID, CPF, email and CIP,
 * plus Reset.
 */
using UnityEngine;

namespace TellaDor
{
	public interface IStudent : IFingerPrintInfo
	{
		string Photo { get; set; }

		string Name { get; set; }

		string GenderCode { get; set; }

		string AgeCode { get; set; }

		string ZIP { get; set; }

		string ID { get; set; }

        string CPF { get; set; }

        string Email { get; set; }

        string CIP { get; set; }

        Texture2D PhotoTexture { get; set; }

        GenderEnum Gender { get; set; }

        int Age { get; set; }

        void Reset();
	}
}
