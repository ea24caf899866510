namespace TellaDor
{
	/// <summary>
	/// Interfaz utilizada para poder recibir en metodos genericos
	/// la información de huella de los usuarios training y student.
	/// </summary>
	public interface IFingerPrintInfo
	{
		/// <summary>
		/// Same fingerprint shown in three encodings: FIR text, base64 JPG and base64 WSQ.
		/// </summary>
		string FingerprintTextFIR { get; set; }
		string FingerprintBase64JPG { get; set; }
		string FingerprintBase64WSQ { get; set; }
	}
}
