/*
 * Keeps one persistent UserData container on a scene object. The component can optionally survive
 * scene loads, and when it is added or reset in the editor it gets an empty UserData.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace VehicleDatabase.DataModel
{
	/// <summary>
	/// This Manager holds DataModel instantiation and container for DataModel objects.
	/// </summary>
	[DisallowMultipleComponent]
	public sealed class DataModelManager : MonoBehaviour
	{
        #region Attributes

        [FormerlySerializedAs("userData")]
        public UserData userData;

        public bool dontDestroyOnLoad = true;

        #endregion

		#region Unity functions

		/// <summary>
		/// When the flag is set, DontDestroyOnLoad keeps this component's root GameObject alive
		/// across scene loads.
		/// </summary>
		void Awake()
		{
            if (dontDestroyOnLoad)
            {
                DontDestroyOnLoad(this);
            }
        }

		/// <summary>
		/// Unity calls Reset in the editor. The null check keeps data already assigned to the
		/// component.
		/// </summary>
		void Reset()
		{
            if (userData == null)
            {
                userData = new UserData();
            }
        }

        #endregion	
    }
}
