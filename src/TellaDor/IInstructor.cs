/*
 * An instructor record that carries fingerprint data, name, ID, photo texture, CPF, email and CIP,
 * plus a Reset call.
 */
using UnityEngine;

namespace TellaDor
{
	public interface IInstructor : IFingerPrintInfo
	{
        string Name { get; set; }
        string ID { get; set; }
		Texture2D _Photo { get; set; }

        string CPF { get; set; }

        string Email { get; set; }

        string CIP { get; set; }
        void Reset();
	}
}
