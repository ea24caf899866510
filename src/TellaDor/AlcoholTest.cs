namespace TellaDor {
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// XML holds the test state as a string; _State gives an integer view of it.
	/// </summary>
	public class AlcoholTest {
		public int _State {
			get {
				// Throws if State is null or not an integer, for example before Reset is called.
				return Int32.Parse (State);
			}
			set {
				State = value.ToString ();
			}
		}

		// The integer view is written only once State holds a value, so a fresh instance serializes.
		public bool ShouldSerialize_State () {
			return State != null;
		}

		[XmlElement ("ALCOHOL_TEST_STATE")]
		public string State { 
			get;
			set;
		}

		public virtual void Reset() {
			State = "0";
			// Setting _State to 0 writes "0" again, so the second line repeats the first.
			_State = 0;
		}

		public override string ToString ()
		{
			return string.Format ("[AlcoholTest: State={0}]", State);
		}
			
	}
}
