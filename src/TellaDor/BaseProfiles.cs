/*
 * Data profiles for a center, an instructor, a student and a vehicle, mapped to XML element names
 * through XmlSerializer attributes. The student keeps gender and age as string codes and exposes
 * typed wrappers that convert them on each read and write. Reset returns each profile to its empty
 * values. CloneStudent copies the serialized identity fields from one IStudent to another.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace TellaDor
{
	/// <summary>
	/// Base center profile.
	/// </summary>
	public class CenterProfile
	{
		[XmlElement ("CENTER_NAME")]
		public string CenterName { get; set; }
		
		public override string ToString()
		{
			return string.Format("[CenterProfile: CenterName={0}]", CenterName);
		}

	}

	/// <summary>
	/// Base instructor.
	/// </summary>
	[XmlRoot("BASE_INSTRUCTOR")]
	public class BaseInstructor : IInstructor, IFingerPrintInfo
	{
		const int pictureSize = 307200;

		[XmlElement ("INSTRUCTOR_NAME")]
		public string Name { get; set; }

		[XmlElement ("INSTRUCTOR_ID")]
		public string ID { get; set; }

		public Texture2D _Photo
		{
			get
			{
				return null;
			}
			set
			{
				
			}
		}

		[XmlElement ("STUDENT_PHOTO")]
		public string Photo { get; set; }

		/// <summary>
		/// Fingerprint, CPF, e-mail and CIP values carry XmlIgnore, so they stay out of the
		/// instructor XML and live only in memory.
		/// </summary>
		[XmlIgnore]
		public string FingerprintTextFIR { get; set; }

		[XmlIgnore]
		public string FingerprintBase64JPG { get; set; }

		[XmlIgnore]
		public string FingerprintBase64WSQ { get; set; }

		[XmlIgnore]
		public string CPF { get; set; }

		[XmlIgnore]
		public string Email { get; set; }

		[XmlIgnore]
		public string CIP { get; set; }


		/// <summary>
		/// Virtual so that subclasses can clear their own fields on top of these.
		/// </summary>
		public virtual void Reset()
		{
			FingerprintTextFIR = string.Empty;
			FingerprintBase64WSQ = string.Empty;
			FingerprintBase64JPG = string.Empty;

			ID = string.Empty;

			_Photo = null;
			Photo = string.Empty;
			Name = string.Empty;

			CPF = string.Empty;
			Email = string.Empty;
			CIP = string.Empty;
		}
	}


	/// <summary>
	/// Base student.
	/// </summary>
	public class BaseStudent : IStudent, IFingerPrintInfo
	{
		[XmlIgnore]
		Texture2D _PhotoTexture;
		[XmlIgnore]
		string _Name;

		/// <summary>
		/// The texture is not serialized, and Reset destroys it.
		/// </summary>
		[XmlIgnore]
		public Texture2D PhotoTexture
		{
			get
			{
				return _PhotoTexture;
			}
			set
			{
				_PhotoTexture = value;
			}
		}

		[XmlElement ("STUDENT_PICTURE")]
		public string Photo { get; set; }

		[XmlElement ("STUDENT_NAME")]
		public string Name
		{
			// A null or empty name is replaced with "-" and stored, so reading never gives an
			// empty name. After Reset sets the name to empty, the next read returns "-".
			get
			{
				if(string.IsNullOrEmpty(_Name))
				{
					_Name = "-";
				}

				return _Name;
			}
			set
			{
				_Name = value;
			}
		}

		[XmlIgnore]
		public GenderEnum Gender
		{
			get
			{
				// Only "1" reads as FEMALE; "0", null or any other code falls back to MALE.
				switch (GenderCode) {
				case "0":
					return GenderEnum.MALE;
				case "1":
					return GenderEnum.FEMALE;
				}
				return GenderEnum.MALE;

			}
			set
			{
				// MALE maps to "0" and every other value maps to "1".
				GenderCode = value == GenderEnum.MALE ? "0" : "1";
			}
		}

		[XmlElement ("STUDENT_GENDER")]
		public string   GenderCode { get; set; }

		[XmlIgnore]
		public int Age
		{
			// An empty code is first written back as "0", so reading Age on a fresh student
			// changes AgeCode. Any other text goes to int.Parse, which throws unless it is an
			// integer in range.
			get
			{
				if(string.IsNullOrEmpty(AgeCode))
				{
					AgeCode = "0";
				}

				return int.Parse(AgeCode);
			}
			set
			{
				AgeCode = value.ToString();
			}
		}

		[XmlElement ("STUDENT_AGE")]
		public string AgeCode { get; set; }

		[XmlElement ("STUDENT_POSTAL_CODE")]
		public string ZIP { get; set; }

		[XmlIgnore]
		public string FingerprintTextFIR { get; set; }

		[XmlIgnore]
		public string FingerprintBase64JPG { get; set; }

		[XmlIgnore]
		public string FingerprintBase64WSQ { get; set; }

		[XmlElement ("STUDENT_CPF")]
		public string CPF { get; set; }

		[XmlElement ("STUDENT_CIP")]
		public string CIP { get; set; }

		[XmlIgnore]
		public string Email { get; set; }

		[XmlElement ("STUDENT_ID")]
		public string ID { get; set; }

		/// <summary>
		/// ID is set to "-1" rather than to empty. Age and Gender go through their setters, so
		/// AgeCode becomes "0" and GenderCode becomes "0".
		/// </summary>
		public virtual void Reset()
		{
			FingerprintTextFIR = string.Empty;
			FingerprintBase64WSQ = string.Empty;
			FingerprintBase64JPG = string.Empty;

			ID = "-1";
			Name = string.Empty;
			Age = 0;
			Gender = GenderEnum.MALE;
			ZIP = string.Empty;
			Photo = string.Empty;
			CPF = string.Empty;
			Email = string.Empty;
			CIP = string.Empty;

			// The texture is destroyed through Unity before the reference is dropped, because
			// clearing the field alone would not release the engine object.
			if(PhotoTexture != null)
			{
				Object.Destroy(PhotoTexture);
			}

			PhotoTexture = null;
		}

		/// <summary>
		/// Copies the identity fields through the interface properties; fingerprints, Email and the
		/// photo texture are not copied. Because the getters are used, an empty origin name arrives
		/// as "-", an empty origin AgeCode is set to "0" on the origin itself, and an unknown
		/// gender code becomes MALE.
		/// </summary>
		public static void CloneStudent(IStudent studentDestiny, IStudent studentOrigin)
		{
			studentDestiny.ID = studentOrigin.ID;
			studentDestiny.Name = studentOrigin.Name;
			studentDestiny.Age = studentOrigin.Age;
			studentDestiny.Gender = studentOrigin.Gender;
			studentDestiny.ZIP = studentOrigin.ZIP;
			studentDestiny.Photo = studentOrigin.Photo;
			studentDestiny.CPF = studentOrigin.CPF;
			studentDestiny.CIP = studentOrigin.CIP;
		}

		public override string ToString()
		{
			// The photo string is never printed; it shows as "No Foto" when empty and as
			// "Truncated PNG" otherwise.
			return string.Format("[StudentProfile: Photo={0}, Name={1}, Gender={2}, Age={3}, ZIP={4}, FingerprintTextFIR={5}, FingerprintBase64JPG={6}, FingerprintBase64WSQ={7}, ID={8}, CPF={9}, Email={10}, CIP={11}]",
				string.IsNullOrEmpty(Photo)?"No Foto":"Truncated PNG", Name, Gender, Age, ZIP, FingerprintTextFIR, FingerprintBase64JPG, FingerprintBase64WSQ, ID, CPF, Email, CIP);
		}

    }

	/// <summary>
	/// Base vehicle info.
	/// </summary>
	public class VehicleInfo
	{
		/// <summary>
		/// The limits are kept as raw strings, with no parsing here.
		/// </summary>
		[XmlElement ("SPEED_MAX")]
		public string SpeedMax { get; set; }

		[XmlElement ("RPM_MAX")]
		public string RPMMax { get; set; }

		[XmlElement ("RPM_GREEN")]
		public string RPMGreen { get; set; }

		[XmlElement ("RPM_YELLOW")]
		public string RPMYellow { get; set; }

		[XmlElement ("RPM_RED")]
		public string RPMRed { get; set; }

		public override string ToString()
		{
			return "[VehicleInfo: SpeedMax=" + SpeedMax +", RPMMax=" + RPMMax + ", RPMGreen=" + RPMGreen + ", RPMYellow=" + RPMYellow + ", RPMRed=" + RPMRed + "]";
		}
	}
}
