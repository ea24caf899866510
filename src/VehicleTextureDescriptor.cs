/*
 * Describes where a vehicle's texture atlas pieces go: a category, a column and row offset into
 * the atlas, a list of prefabs and a list of pivot entries. Each pivot entry pairs a transform
 * with an index into the prefab list, a random-position flag and a Y position from 0 to 10.
 * Validation only requires that both lists exist and that their first elements are not null.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehicleTextureDescriptor : BaseDescriptor
{
    public enum AtlasCategory
    {
        PLATE,
        WHEEL
    }

    /// <summary>
    /// The explicit values let a column be cast straight to an integer offset from 0 to 3.
    /// </summary>
    public enum OffsetColumn
    {
        ZERO = 0,
        ONE = 1,
        TWO = 2,
        THREE = 3
    };
    /// <summary>
    /// Rows 0 and 1 likewise cast to integer offsets.
    /// </summary>
    public enum OffsetRow
    {
        CAR = 0,
        MOTORBIKE = 1
    };


    /// <summary>
    /// This field is not serialized, as it is neither public nor marked SerializeField. It starts
    /// as PLATE, the first value, until the property sets it.
    /// </summary>
    protected AtlasCategory _vehicleTextureCategory;
    [SerializeField] protected OffsetColumn _columnTexture;
    [SerializeField] protected OffsetRow _rowOffsetTexture;

    public AtlasCategory VehicleTextureCategory
    {
        set
        {
            _vehicleTextureCategory = value;
        }
        get
        {
            return _vehicleTextureCategory;
        }

    }

    /// <summary>
    /// Serializable pivot entry. The constructor sets all four fields, and TransformPivot and
    /// GoToInstantiate are read-only afterwards.
    /// </summary>
    [System.Serializable]
    public class MyList
    {
        [SerializeField] private Transform _transformPivot;

        /// <summary>
        /// Nothing here checks this index against the bounds of the prefab list.
        /// </summary>
        [SerializeField]
        [Tooltip("Hace referencia a la posicion de un elemento en la lista de objetos que se pueden instanciar (GosToInstantiate)")]
        private int _goToInstantiate;

        [SerializeField]
        [Tooltip("Cuando está activado se utiliza un valor aleatorio para la posición")]
        private bool _randomPositionEnable;

        [SerializeField]
        [Range(0, 10)]
        [Tooltip("Posición a la que queremos que referencien nuestras UVs dentro de la textura en Y axis")]
        private int _objectPositionY;

        public MyList(Transform child, int goToInstantiate, bool randomPositionEnable, int objectPositionY)
        {
            this._transformPivot = child;
            this._goToInstantiate = goToInstantiate;
            this._randomPositionEnable = randomPositionEnable;
            this._objectPositionY = objectPositionY;
        }

        public Transform TransformPivot
        {
            get
            {
                return this._transformPivot;
            }
        }

        public int GoToInstantiate
        {
            get
            {
                return this._goToInstantiate;
            }
        }

        public bool RandomPositionEnable
        {
            get
            {
                return this._randomPositionEnable;
            }
            set
            {
                this._randomPositionEnable = value;
            }
        }

        public int ObjectPositionY
        {
            get
            {
                return this._objectPositionY;
            }
            set
            {
                this._objectPositionY = value;
            }
        }
    }


    [SerializeField] private List<GameObject> _gosToInstiantate = new List<GameObject>();

    [SerializeField] private List<MyList> _transformPivots = new List<MyList>();

    public List<GameObject> GosToInstiantate
    {
        get
        {
            return _gosToInstiantate;
        }

        set
        {
            _gosToInstiantate = value;
        }
    }

    public List<MyList> TransformPivots
    {
        get
        {
            return _transformPivots;
        }

        set
        {
            _transformPivots = value;
        }
    }

    /// <summary>
    /// Getter-only access for derived classes and for code in the same assembly.
    /// </summary>
    protected internal OffsetColumn ColumnTexture
    {
        get
        {
            return _columnTexture;
        }
    }

    protected internal OffsetRow RowOffsetTexture
    {
        get
        {
            return _rowOffsetTexture;
        }
    }



    public override bool ValidateDescriptor()
    {

        // Later elements are not inspected, so a null at index 1 still passes.
        if (ObjectUtil.IsNull(GosToInstiantate) || GosToInstiantate.Count.Equals(0) || ObjectUtil.IsNull(GosToInstiantate[0]))
        {
            // The category name fills the message, e.g. "There is no WHEEL GOsToInstiantate ...".
            ValidateMsg = "There is no " + VehicleTextureCategory.ToString() + " GOsToInstiantate attached to AtlasPivotDescriptor. Please fill";
            return false;
        }

        if (ObjectUtil.IsNull(TransformPivots) || TransformPivots.Count.Equals(0) || ObjectUtil.IsNull(TransformPivots[0]))
        {
            ValidateMsg = "There is no " + VehicleTextureCategory.ToString() + " TransformPivots attached to AtlasPivotDescriptor. Please fill";
            return false;
        }

        return base.ValidateDescriptor();
    }
}
