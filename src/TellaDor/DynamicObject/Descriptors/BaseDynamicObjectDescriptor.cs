/*
 * Abstract MonoBehaviour base for scene objects that subclasses specialise by overriding
 * PrefabName and TMPlaceholderName. It holds shared name strings: plain variants, and paired
 * variants, most of which end in "_TM". The base PrefabName is empty, and TMPlaceholderName falls
 * back to the empty AGX pallet "_TM" name. In the editor it draws a short vertical gizmo line at
 * the object, gray normally and green when selected. At runtime it can show or hide an icon Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tellador.DynamicObject.Descriptors
{
    public abstract class BaseDynamicObjectDescriptor : MonoBehaviour
    {
        /// <summary>
        /// IconVisibility toggles this Image's GameObject without a null check, so the Image must
        /// be assigned in the Inspector before that call.
        /// </summary>
        [SerializeField] private Image image;
        
        /// <summary>
        /// Shared name strings for the plain object variants; derived descriptors can return one of
        /// these from PrefabName.
        /// </summary>
        public const string PALLET_SPLIT_8BOXES_NAME = "Pallet Of Packages (Splitted) 8 Boxes";
        public const string PALLET_NORMAL_BARRELS_NAME = "Pallet Of Barrels (Normal Weight)";
        public const string PALLET_HEAVY_BARRELS_NAME = "Pallet Of Barrels (Heavy Weight)";
        public const string PALLET_NORMAL_MERGEDBOXES_NAME = "Pallet Of Packages (Merged) (Normal Weight)";
        public const string PALLET_NORMAL_MERGEDBOXES_WRAPPED_NAME = "Pallet Of Packages (Merged) (Normal Weight) Wrapped";
        public const string PALLET_HEAVY_MERGEDBOXES_NAME = "Pallet Of Packages (Merged) (Heavy Weight)";
        public const string PALLET_HEAVY_MERGEDBOXES_WRAPPED_NAME = "Pallet Of Packages (Merged) (Heavy Weight) Wrapped";
        public const string PALLET_TALL_WRAPPED_NAME = "Pallet Of Packages Tall (Merged) (Heavy Weight) Wrapped";
        public const string PALLET_BOTTLES_WRAPPED_NAME = "Pallet Of Bottles Wrapped";
        public const string PALLET_WATER_BOTTLES_WRAPPED_NAME= "Pallet Of Water Bottles Wrapped";
        public const string PALLET_BOX_BOTTLES_NAME = "Pallet Of Bottles Box";
        public const string PALLET_TALL_NAME = "Pallet Of Packages_Tall (Merged)";
        public const string PALLET_TUBES_NAME = "Pallet Of Tubes";
        public const string PALLET_REEL_NAME = "Reel_Pallet_PF";
        public const string PALLETAGX_NAME = "Pallet Empty AGX";
        public const string CONEAGX_NAME = "ConeAGX_PF";
        public const string POSTAGX_NAME = "Post_AGX";
        
        /// <summary>
        /// Counterparts of the plain names used for the TMPlaceholderName choice; the cone and post
        /// entries do not follow the plain name plus "_TM" pattern.
        /// </summary>
        public const string PALLET_SPLIT_8BOXES_NAME_TM = "Pallet Of Packages (Splitted) 8 Boxes_TM";
        public const string PALLET_NORMAL_BARRELS_NAME_TM = "Pallet Of Barrels (Normal Weight)_TM";
        public const string PALLET_HEAVY_BARRELS_NAME_TM = "Pallet Of Barrels (Heavy Weight)_TM";
        public const string PALLET_NORMAL_MERGEDBOXES_NAME_TM = "Pallet Of Packages (Merged) (Normal Weight)_TM";
        public const string PALLET_NORMAL_MERGEDBOXES_WRAPPED_NAME_TM = "Pallet Of Packages (Merged) (Normal Weight)_TM";
        public const string PALLET_HEAVY_MERGEDBOXES_NAME_TM = "Pallet Of Packages (Merged) (Heavy Weight)_TM";
        public const string PALLET_HEAVY_MERGEDBOXES_WRAPPED_NAME_TM = "Pallet Of Packages (Merged) (Heavy Weight)_TM";
        public const string PALLET_TALL_WRAPPED_NAME_TM = "Pallet Of Packages Tall (Merged) (Heavy Weight) Wrapped_TM";
        public const string PALLET_BOTTLES_WRAPPED_NAME_TM = "Pallet Of Bottles Wrapped_TM";
        public const string PALLET_WATER_BOTTLES_WRAPPED_NAME_TM= "Pallet Of Water Bottles Wrapped_TM";
        public const string PALLET_TALL_NAME_TM = "Pallet Of Packages Tall (Merged) (Heavy Weight) Wrapped_TM";
        public const string PALLET_TUBES_NAME_TM = "Pallet Of Tubes_TM";
        public const string PALLET_REEL_NAME_TM = "Reel_Pallet_PF_TM";
        public const string PALLETAGX_NAME_TM = "Pallet Empty AGX_TM";
        public const string PALLET_BOX_BOTTLES_NAME_TM = "Pallet Of Bottles Box_TM";
        public const string CONEAGX_NAME_TM = "Cone_PF";
        public const string POSTAGX_NAME_TM = "SMB_Exercise_PF_TM";

        /// <summary>
        /// A single shared offset of one unit along world Y. Both gizmo methods draw from the
        /// object's position to position plus this offset, so the marker stands upright whatever
        /// the object's rotation.
        /// </summary>
        private static readonly Vector3 _offSet = new Vector3(0, 1, 0);

        /// <summary>
        /// Overridden by concrete descriptors; a descriptor that does not override it reports an
        /// empty string.
        /// </summary>
        public virtual string PrefabName => string.Empty;

        /// <summary>
        /// Default for descriptors that do not override it; subclasses return their own "_TM"
        /// constant.
        /// </summary>
        public virtual string TMPlaceholderName => PALLETAGX_NAME_TM;

        /// <summary>
        /// Unity calls this for every instance on each scene-view repaint, so each descriptor stays
        /// marked even when not selected.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.gray;
            Gizmos.DrawLine(transform.position + _offSet, transform.position);
        }

        /// <summary>
        /// Unity calls this only while the object is selected; it draws the same segment in green,
        /// so the selected one stands out from the gray ones.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(transform.position + _offSet, transform.position);
        }

        /// <summary>
        /// Calls SetActive on the Image's whole GameObject rather than disabling the Image
        /// component, so any children of the icon object are hidden or shown with it.
        /// </summary>
        public void IconVisibility(bool activate)
        {
            image.gameObject.SetActive(activate);
        }
    }
}
