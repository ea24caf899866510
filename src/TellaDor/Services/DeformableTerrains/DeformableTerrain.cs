/*
 * Keeps a Unity terrain tile deformable. It reads and writes per-sample heights through a
 * TerrainWrapper, tracks per-sample status flags, and hands cut soil, erosion and compaction to
 * helper objects created in Initialize. Writes go through small ITerrainSetOperation classes
 * routed by ExecuteSetOperation, so a change on a tile border can also reach the neighbouring
 * tiles that share that sample. Most reads forward out-of-range samples to the neighbour tile
 * covering them and return zero when no neighbour is set. _FixedUpdate pushes pending height
 * changes into the colliders, and the two EndOfFrameActions methods run erosion, notify listeners,
 * clear per-frame flags, reset the active area and dilate blocked regions.
 */
using System;
using System.Collections.Generic;
using Obi;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TellaDor.Services.DeformableTerrains
{
    /// <summary>
    /// Update and collision handling do nothing until Initialize has set _isInitialized, so the
    /// component is inert after Awake until a manager initializes it.
    /// </summary>
    [RequireComponent(typeof(TerrainWrapper))]
    [RequireComponent(typeof(ObiCollider))]
    public class DeformableTerrain : MonoBehaviour
    {
        /// <summary>
        /// Raised once at the end of Initialize, after the helper objects exist.
        /// </summary>
        public delegate void InitializeEvent();

        /// <summary>
        /// Receives the tile id and the list of flattened sample indices changed since the last
        /// end-of-frame pass.
        /// </summary>
        public delegate void TerrainModifiedHandler(ModifiedTerrainData data);

        /// <summary>
        /// Signature used to relay a slice [start, end) of the manager's contact arrays that hit
        /// this terrain.
        /// </summary>
        public delegate void ParticleContactEventHandler(IParticleManager particleMgr, Manager.ContactData[] contactData,
            int[] contactIndices, int start, int end);

        /// <summary>
        /// Payload of OnTerrainModified, built in ProcessModifiedSamples.
        /// </summary>
        public struct ModifiedTerrainData
        {
            public int id { get; }
            /// <summary>
            /// Holds the terrain's own _modifiedSamples list, not a copy, and that list is cleared
            /// right after the event fires, so subscribers must copy it to keep it.
            /// </summary>
            public List<int> modifiedSamples;

            public ModifiedTerrainData(int id, List<int> modifiedSamples)
            {
                this.id = id;
                this.modifiedSamples = modifiedSamples;
            }
        }

        /// <summary>
        /// Grid coordinates of one height sample, used for the blocked and erosion queues.
        /// </summary>
        public struct Sample
        {
            public int x;
            public int z;

            public Sample(int x, int z)
            {
                this.x = x;
                this.z = z;
            }
        }

        /// <summary>
        /// Bit flags stored per sample in _statuses. Modified and Blocked are cleared in every
        /// EndOfFrameActionsPreModifiers, while NeedsErosionCheck stays set until erosion runs.
        /// </summary>
        [Flags]
        public enum SampleStatus
        {
            None = 0,
            Modified = 1 << 0,
            NeedsErosionCheck = 1 << 1,
            Blocked = 1 << 2,
        }

        /// <summary>
        /// Filled in Initialize. NumSamples are vertex counts, so Width and Depth span NumSamples -
        /// 1 intervals, and the other sizes are in world units.
        /// </summary>
        public struct SizeDataStruct
        {
            public int NumSamplesX;
            public int NumSamplesZ;
            public float MaxSizeY;
            public float Width;
            public float Depth;
            public float SampleSizeX;
            public float SampleSizeZ;
            /// <summary>
            /// Particles are sized from SampleSizeX only, so one particle diameter equals one
            /// sample step along X.
            /// </summary>
            public float ParticleDiameter;
            public float ParticleRadius;
        }

        /// <summary>
        /// The eight tiles around this one, set through the setter-only properties below; a null
        /// entry means reads on that side return zero.
        /// </summary>
        public struct NeighbourDataStruct
        {
            public DeformableTerrain TopTerrain;
            public DeformableTerrain BottomTerrain;
            public DeformableTerrain LeftTerrain;
            public DeformableTerrain RightTerrain;
            public DeformableTerrain TopLeftTerrain;
            public DeformableTerrain TopRightTerrain;
            public DeformableTerrain BottomLeftTerrain;
            public DeformableTerrain BottomRightTerrain;
        }

        [Tooltip("The obi particle emitter must be attached to a solver. There can be a several solvers in the scene but one must manage everything that wants to interact.")]
        public ObiSolver obiSolver;

        [Header("DUST")]
        [Tooltip("Optional particle system to play when we destroy terrain")]
        public ParticleSystem dustParticleSystem;

        /// <summary>
        /// Compared against Random.Range(0, 1) with a strict less-than, so 0 never spawns dust and
        /// 1 spawns it on practically every cut.
        /// </summary>
        [Tooltip("The probability from 0 (0%) to 1 (100%) that when cutting the terrain dust appears")]
        [Range(0, 1)]
        public float dustProbabilityOnCut = 0.5f;

        /// <summary>
        /// LODUpdateDelay is counted down by fixedDeltaTime in EndOfFrameActionsPreModifiers; the
        /// counter starts at zero, so the first pass updates LOD at once.
        /// </summary>
        [Header("EFFICIENCY AND STABILITY TWEAKS")]
        [Tooltip("LOD and vegetation calculation updates are delayed until this time has passed. It will make things faster. See if it affects.")]
        public float LODUpdateDelay = 3.0f;

        [Tooltip("Max distance at which the terrain is activated underneath, not allowing changes like particle merging. The smallest, the more efficient. Use debugUtils to debug this")]
        public float maxActiveDistance = 2.0f;

        /// <summary>
        /// Both the padding added around the active area and the radius passed to the dilation in
        /// ProcessBlockedSamples.
        /// </summary>
        [Tooltip("The number of samples to grow the area for each blocked samples by a terrain modifier. Blocked samples cannot erode, merge and such. Only be cut.")]
        [Range(0, 5)]
        public int blockedSamplesGrow = 2;

        /// <summary>
        /// Only consulted when raising a sample that is currently Blocked; a zero mask skips the
        /// raycast in SetHeight_Internal.
        /// </summary>
        [Tooltip("Objects on this layers will stop ground growing completely when it arrives next to them. Warning: Lost volume and efficiency affected")]
        public LayerMask growStoppingLayers;

        [Header("PARTICLE MERGING")]
        [Tooltip("Disable merge to let particles flow over the terrain even if they touch it. Disable for testing purposes")]
        public bool enableMerge = true;
        [Tooltip("The threshold to the maximum cinetic energy of a particle to merge into the terrain. Set to negative value to disable merge")]
        public float mergeThreshold = 0.010f;

        [Tooltip("The amount of volume merged to the terrain on each frame. 0 is no merge at all")]
        [Range(0, 1)]
        public float mergeSpeed = 0.05f;

        [Tooltip("The minimum particle size for a particle to be killed after merging")]
        public float mergeMinParticleRadius = 0.2f;

        [Header("EROSION")]
        [Tooltip("Enable or disable erosion (movement of soil by itself without the effect of any modifier)")]
        public bool enableErosion = true;

        /// <summary>
        /// Erosion runs on the first end-of-frame pass where the accumulated fixedDeltaTime exceeds
        /// this value.
        /// </summary>
        [Tooltip("Number of seconds to wait until the terrain performs erosion on all samples marked for erosion.")]
        public float erosionWaitTime = 2.0f;

        [Tooltip("Degrees of inclination from which erosion is performed (higher will make terrain look more compact)")]
        [Range(0, 90)]
        public int slopeThreshold = 45;

        [Tooltip("The percentage of soil that is moved each step. A very high number Near 1 will make the system unstable. Use lower values")]
        [Range(0, 0.8f)]
        public float erosionSpeed = 0.1f;

        [Header("COMPACTION")]
        [Tooltip("Enable compaction if the soil can be pressed down to make it more compact. Otherwise it will not be changed unless cut")]
        public bool enableCompaction = true;

        /// <summary>
        /// Read once when the Compactor is built in Initialize; later edits do not reach the
        /// existing Compactor.
        /// </summary>
        [Tooltip("Initial value from 0 to 1 of the void ratio. 0 means maximum compaction. It can never be 1 (meaning all is void! impossible)")]
        [Range(0, 0.9f)]
        public float initialVoidRatio = 0.5f;

        [Tooltip("How deep on each sample of the terrain compaction is taken into account. Otherwise different depths will behave differently for the same compact force")]
        [Min(0)]
        public float compactionDepth = 1.0f;

        [Tooltip("Compaction happens at the same speed of the compator, but we can clamp that speed.If it is slower, will set to this value")]
        [Min(0.0f)]
        public float minimumDistanceOnContact = 0.1f;

        [Tooltip("The maximum void percentage allowed in this terrain. 1 would mean all terrain is voids, which is impossible")]
        [Range(0.1f, 0.9f)]
        public float maximumVoidRatio = 0.7f;

        [Tooltip("The percentage of voids added by each particle merged with the ground. 0 will add no voids, so compaction will not change. 1 will only add voids.")]
        [Range(0, 1)]
        public float growVoidRatio = 0.7f;

        private int _id; // Generated id.
        private ObiCollider _obiCollider;
        private TerrainCollider _collider;
        private bool _isInitialized;
        /// <summary>
        /// Set by every height write and consumed by _FixedUpdate, which rebuilds the colliders
        /// only when it is true.
        /// </summary>
        private bool _isDirty;
        protected internal ObiEmitter _obiEmitter;
        private TerrainRenderer _terrainRenderer;
        protected internal ParticleMerger _particleMerger;
        protected internal ParticleGenerator _particleGenerator;
        protected internal Eroder _eroder;
        protected internal Compactor _compactor;
        private TerrainWrapper _internalTerrain;
        private SizeDataStruct _sizeData;
        private NeighbourDataStruct _neighbourData;

        private float _minX;
        private float _minZ;
        private float _maxX;
        private float _maxZ;
        /// <summary>
        /// One sample step as a fraction of the terrain width; with 129 samples along X it is
        /// 1/128.
        /// </summary>
        private float _particleDiameterNormalized;

        /// <summary>
        /// Per-sample flag storage; written only through SetStatusOperation or the bulk clear in
        /// ClearSampleStatuses.
        /// </summary>
        private SampleData<SampleStatus> _statuses;
        private SampleData<bool> _blocked; // To avoid collision checking when particle in a blocked sample.
        /// <summary>
        /// Scratch grid handed to MathUtils.Dilate together with _blocked.
        /// </summary>
        private SampleData<bool> _blockedAux; // Auxiliar to dilate blocked samples.
        private SampleData<float> _accumulatedCutPercentages; // Accumulated percentage of all cuts done on the sample.
        private SampleData<Vector2> _gradients;


        /// <summary>
        /// Queues of samples whose flag was newly set, so clearing touches only those samples
        /// instead of the whole grid.
        /// </summary>
        private List<Sample> _needErosionSamples;
        private List<Sample> _blockedSamples;

        /// <summary>
        /// Flattened indices (z * NumSamplesX + x) of samples marked Modified since the last pass.
        /// </summary>
        private List<int> _modifiedSamples;

        /// <summary>
        /// Bounding rectangle of samples touched this frame, inclusive; ResetActiveArea makes it
        /// empty by putting min above max.
        /// </summary>
        private int _activeAreaMinX;
        private int _activeAreaMaxX;
        private int _activeAreaMinZ;
        private int _activeAreaMaxZ;

        /// <summary>
        /// InitializedEvent fires from Initialize, OnParticleContact from NotifyParticlesImpact,
        /// and OnTerrainModified from ProcessModifiedSamples.
        /// </summary>
        public event InitializeEvent InitializedEvent;
        public event ParticleContactEventHandler OnParticleContact; // When a particle hits the ground.
        public event TerrainModifiedHandler OnTerrainModified;

        /// <summary>
        /// Returns a reference, so callers can change the size fields in place.
        /// </summary>
        public ref SizeDataStruct SizeData => ref _sizeData;
        public ref NeighbourDataStruct NeighbourData => ref _neighbourData;

        /// <summary>
        /// One instance per operation type, passed by ref to ExecuteSetOperation; the operation
        /// classes hold no fields, so sharing them is fine.
        /// </summary>
        private ITerrainSetOperation setStatusOp = new SetStatusOperation();
        private ITerrainSetOperation setHeightOp = new SetHeightOperation();
        private ITerrainSetOperation setHeightOffsetOp = new SetHeightOffsetOperation();
        private ITerrainSetOperation setAccumulatedHeightPercentageOp = new SetAccumulatedHeightPercentageOperation();

        /// <summary>
        /// Both bounds are queried from the wrapper on each access, unlike the min/max fields
        /// cached in Initialize.
        /// </summary>
        public Bounds MaximumBounds => _internalTerrain.GetMaximumBounds();

        public Bounds Bounds => _internalTerrain.GetBounds();

        public TerrainCollider Collider => _collider;

        public bool IsInitialized => _isInitialized;

        public int Id => _id;

        // NEIGHBOUR REFERENCES -----
        public ref NeighbourDataStruct TerrainData => ref _neighbourData;

        /// <summary>
        /// Setter-only; a neighbour manager wires the eight surrounding tiles before cross-tile
        /// reads and writes can reach them.
        /// </summary>
        public DeformableTerrain TopTerrain { set => _neighbourData.TopTerrain = value; }
        public DeformableTerrain BottomTerrain { set => _neighbourData.BottomTerrain = value; }
        public DeformableTerrain LeftTerrain { set => _neighbourData.LeftTerrain = value; }
        public DeformableTerrain RightTerrain { set => _neighbourData.RightTerrain = value; }
        public DeformableTerrain TopLeftTerrain { set => _neighbourData.TopLeftTerrain = value; }
        public DeformableTerrain TopRightTerrain { set => _neighbourData.TopRightTerrain = value; }
        public DeformableTerrain BottomLeftTerrain { set => _neighbourData.BottomLeftTerrain = value; }
        public DeformableTerrain BottomRightTerrain { set => _neighbourData.BottomRightTerrain = value; }

        /// <summary>
        /// Public so other components can grow or read the active rectangle directly.
        /// </summary>
        public int ActiveAreaMaxZ { get => _activeAreaMaxZ; set => _activeAreaMaxZ = value; }

        public int ActiveAreaMinZ { get => _activeAreaMinZ; set => _activeAreaMinZ = value; }

        public int ActiveAreaMaxX { get => _activeAreaMaxX; set => _activeAreaMaxX = value; }

        public int ActiveAreaMinX { get => _activeAreaMinX; set => _activeAreaMinX = value; }

        // SAMPLE STATES ---
        protected internal void Initialize(Manager manager, ObiSolver solver, ObiEmitter emitter, int id)
        {
            // Every later step reads _internalTerrain, which Awake fetches, so Initialize must run
            // after Awake.
            obiSolver = solver;
            _obiEmitter = emitter;
            // Emission speed stays zero here; particles are created by ParticleGenerator rather
            // than by the emitter running.
            _obiEmitter.speed = 0; // Start stopped.
            _id = id;

            // Calculate all values initially.
            _sizeData.NumSamplesX = _internalTerrain.GetWidthResolution();
            // Resolutions are vertex counts and MaxSizeY turns normalized heights into world
            // units.
            _sizeData.NumSamplesZ = _internalTerrain.GetHeightResolution();
            _sizeData.SampleSizeX = _internalTerrain.GetSampleSizeX();
            _sizeData.SampleSizeZ = _internalTerrain.GetSampleSizeZ();
            _sizeData.MaxSizeY = _internalTerrain.GetMaxHeight();

            // Example: 129 samples 0.5 apart give a width of 128 * 0.5 = 64 units.
            _sizeData.Width = (_sizeData.NumSamplesX - 1) * _sizeData.SampleSizeX;
            _sizeData.Depth = (_sizeData.NumSamplesZ - 1) * _sizeData.SampleSizeZ;

            // With SampleSizeX 0.5 the particle radius is 0.25 and the diameter 0.5.
            _sizeData.ParticleRadius = _sizeData.SampleSizeX / 2f;
            _sizeData.ParticleDiameter = _sizeData.SampleSizeX;

            // Reduces to 1 / (NumSamplesX - 1), independent of sample size.
            this._particleDiameterNormalized = _sizeData.SampleSizeX /
                                               ((_sizeData.NumSamplesX - 1) * _sizeData.SampleSizeX);

            // A minimum merge radius above the real radius is clamped down to the radius, and the
            // error is logged.
            if (mergeMinParticleRadius > _sizeData.ParticleRadius)
            {
                Debug.LogError(
                    "Particle minimum radius setting is bigger than particle radius. It has to be smaller. Please fix. Set to the same size. No merge animation will be performed.");
                mergeMinParticleRadius = _sizeData.ParticleRadius;
            }

            // Cached once for IsPositionOverTerrain, so they reflect the bounds at initialization
            // time.
            var bounds = _internalTerrain.GetBounds();
            _minX = bounds.min.x;
            _minZ = bounds.min.z;
            _maxX = bounds.max.x;
            _maxZ = bounds.max.z;

            // Must run before the loop below so the active area starts empty.
            ResetActiveArea();

            // Data.
            _statuses = new SampleData<SampleStatus>(_sizeData.NumSamplesX, _sizeData.NumSamplesZ);
            _accumulatedCutPercentages = new SampleData<float>(_sizeData.NumSamplesX, _sizeData.NumSamplesZ);
            _gradients = new SampleData<Vector2>(_sizeData.NumSamplesX, _sizeData.NumSamplesZ);
            _blocked = new SampleData<bool>(_sizeData.NumSamplesX, _sizeData.NumSamplesZ);
            _blockedAux = new SampleData<bool>(_sizeData.NumSamplesX, _sizeData.NumSamplesZ);

            // Puts every sample into its neutral state: no flags, no accumulated cut, flat
            // gradient, unblocked.
            for (var rowPos = 0; rowPos < _sizeData.NumSamplesX; ++rowPos)
            {
                for (var colPos = 0; colPos < _sizeData.NumSamplesZ; ++colPos)
                {
                    _statuses[rowPos, colPos] = SampleStatus.None;
                    _accumulatedCutPercentages[rowPos, colPos] = 0.0f;
                    _gradients[rowPos, colPos] = Vector2.zero;
                    _blocked[rowPos, colPos] = false;
                    _blockedAux[rowPos, colPos] = false;
                }
            }

            _needErosionSamples = new List<Sample>();
            _blockedSamples = new List<Sample>();
            _modifiedSamples = new List<int>();

            // Forcing dirty plus a full gradient pass makes _FixedUpdate push the starting heights
            // into the colliders before any modifier runs.
            _isDirty = true;
            UpdateGradients(true);
            _FixedUpdate(); // Finish initializing.

            // Helpers get this terrain and read its fields, so they are built after sizes and
            // grids exist; _isInitialized is set only afterwards.
            _particleGenerator = new ParticleGenerator(obiSolver, this, this._obiEmitter);
            _particleMerger = new ParticleMerger(this, manager);
            _eroder = new Eroder(this);
            _compactor = new Compactor(this, initialVoidRatio);

            _isInitialized = true;
            InitializedEvent?.Invoke();
        }

        /// <summary>
        /// Row-major with Z as the row; for NumSamplesX 129, sample (3, 2) maps to 2 * 129 + 3 =
        /// 261.
        /// </summary>
        public int FromTwoToOneDimensionIndex(int sampleX, int sampleZ)
        {
            return sampleZ * _sizeData.NumSamplesX + sampleX;
        }

        /// <summary>
        /// Inverse of the method above: 261 gives Z = 261 / 129 = 2 and X = 261 % 129 = 3.
        /// </summary>
        public void FromOneToTwoDimensionIndex(int index, out int sampleX, out int sampleZ)
        {
            sampleZ = index / _sizeData.NumSamplesX;
            sampleX = index % _sizeData.NumSamplesX;
        }

        /// <summary>
        /// Applies an operation to the sample and to every tile that shares it. data is passed by
        /// ref and its coordinates end up rewritten to the last neighbour's, so callers that reuse
        /// data must reset sampleX and sampleZ.
        /// </summary>
        public float ExecuteSetOperation(ref ITerrainSetOperation operation, ref TerrainSetOperationData data)
        {
            // Interior samples touch only this tile, so the operation runs once and its result is
            // returned directly.
            if (!NeighbourUtils.CanAffectNeighbours(ref _sizeData, data.sampleX, data.sampleZ))
            {
                return operation.Execute(this,ref _sizeData, ref _neighbourData, data);
            }

            // Border samples can belong to up to four tiles; the returned value is the one from
            // the last tile executed, or 0 if none were found.
            var result = 0.0f;
            // The size and neighbour data handed to each call are this terrain's, even when the
            // target is a neighbour.
            var affectedNeighbours = NeighbourUtils.GetAffectedNeighbours(this, ref _sizeData, ref _neighbourData, data.sampleX, data.sampleZ);
            if (affectedNeighbours.terrain != null)
            {
                // Coordinates are switched to the target tile's own grid before each call.
                data.sampleX = affectedNeighbours.sampleX;
                data.sampleZ = affectedNeighbours.sampleZ;
                result = operation.Execute(affectedNeighbours.terrain, ref _sizeData, ref _neighbourData, data);
            }

            if (affectedNeighbours.terrain1 != null)
            {
                data.sampleX = affectedNeighbours.sample1X;
                data.sampleZ = affectedNeighbours.sample1Z;
                result = operation.Execute(affectedNeighbours.terrain1, ref _sizeData, ref _neighbourData, data);
            }

            if (affectedNeighbours.terrain2 != null)
            {
                data.sampleX = affectedNeighbours.sample2X;
                data.sampleZ = affectedNeighbours.sample2Z;
                result = operation.Execute(affectedNeighbours.terrain2, ref _sizeData, ref _neighbourData, data);
            }

            if (affectedNeighbours.terrain3 != null)
            {
                data.sampleX = affectedNeighbours.sample3X;
                data.sampleZ = affectedNeighbours.sample3Z;
                result = operation.Execute(affectedNeighbours.terrain3, ref _sizeData, ref _neighbourData, data);
            }

            return result;
        }

        /// <summary>
        /// Removing the Blocked flag through SetStatusOperation also queues an erosion check when
        /// erosion is enabled, so freed samples can settle.
        /// </summary>
        private void ClearBlockedSamplesList()
        {
            TerrainSetOperationData data = new TerrainSetOperationData(0,0,0,false, SampleStatus.Blocked,false);
            foreach (var blockedSample in _blockedSamples)
            {
                data.sampleX = blockedSample.x;
                data.sampleZ =  blockedSample.z;
                ExecuteSetOperation(ref setStatusOp, ref data);
            }

            // The bool mirror is reset over the active area only, so this must run before
            // ResetActiveArea empties that rectangle.
            _blockedSamples.Clear();

            // Make all samples not blocked in the overall active area.
            for (var sampleZ = _activeAreaMinZ; sampleZ <= _activeAreaMaxZ; ++sampleZ)
            {
                for (var sampleX = _activeAreaMinX; sampleX <= _activeAreaMaxX; ++sampleX)
                {
                    _blocked[sampleX, sampleZ] = false;
                }
            }
        }

        /// <summary>
        /// Unflagging through the operation, rather than by a plain bit clear, queues each modified
        /// sample for erosion when erosion is enabled.
        /// </summary>
        private void ClearModifiedSamplesList()
        {
            TerrainSetOperationData data = new TerrainSetOperationData(0, 0, 0, false, SampleStatus.Modified, false);
            foreach (var modifiedSample in _modifiedSamples)
            {
                // Same decoding as FromOneToTwoDimensionIndex: index 261 with 129 columns gives X
                // 3, Z 2.
                data.sampleX = modifiedSample % _sizeData.NumSamplesX;
                data.sampleZ = modifiedSample / _sizeData.NumSamplesX;
                ExecuteSetOperation(ref setStatusOp, ref data);
            }

            _modifiedSamples.Clear();
        }

        /// <summary>
        /// A direct sweep that skips the operations, so it neither queues erosion nor reaches
        /// neighbours; it catches flags the list-driven clears above missed.
        /// </summary>
        private void ClearSampleStatuses()
        {
            var rawStatuses = _statuses.Data;
            // NeedsErosionCheck is kept so samples queued this frame survive until
            // ProcessNeedErosionSamples consumes them.
            var flagsToClear = SampleStatus.Modified | SampleStatus.Blocked;

            for (int i = 0; i < rawStatuses.Length; ++i)
            {
                rawStatuses[i] &= ~flagsToClear; // Faster than one call per sample, this way.
            }
        }

        /// <summary>
        /// Unsetting NeedsErosionCheck does not trigger the recursive erosion marking, so this
        /// cannot refill the list it clears.
        /// </summary>
        private void ClearNeedErosionSamples()
        {
            TerrainSetOperationData data = new TerrainSetOperationData(0, 0, 0, false, SampleStatus.NeedsErosionCheck, false);
            foreach (var erosionSample in _needErosionSamples)
            {
                data.sampleX = erosionSample.x;
                data.sampleZ = erosionSample.z;
                ExecuteSetOperation(ref setStatusOp, ref data);
            }

            _needErosionSamples.Clear();
        }

        // Called manually instead of Unity's FixedUpdate, after the modifiers are applied, reducing frame delay.
        public void _FixedUpdate()
        {
            // Collider rebuilds are costly, so they are skipped when no height was written since
            // the last call.
            if (_isDirty)
            {
                // Unity's terrain collider is refreshed first, then Obi's height data and
                // collider, so physics and particles see the same surface.
                _internalTerrain.UpdateCollider();
                (_obiCollider.Tracker as ObiTerrainShapeTracker).UpdateHeightData();
                _obiCollider.UpdateIfNeeded(this,null);
                _isDirty = false;

                // Notify to height maps has been swapped after we have had our changes (since we are editing a render texture).
                _internalTerrain.SwapHeightBuffers();
            }
        }

        /// <summary>
        /// Inclusive test against the world-space bounds cached in Initialize.
        /// </summary>
        public bool IsPositionOverTerrain(float x, float z)
        {
            return x >= _minX && x <= _maxX && z >= _minZ && z <= _maxZ;
        }

        // Gets all volume of the terrain in a certain column with deep internal in 0.
        public float GetSampleVolume(int sampleX, int sampleZ, float depth = float.MaxValue)
        {
            // When the helper says the sample belongs elsewhere, the query is forwarded with the
            // coordinates it rewrote, or answered with 0 when no neighbour is set.
            if (NeighbourUtils.GetNeighbourFromSample(ref _sizeData, ref _neighbourData, ref sampleX, ref sampleZ,
                    out var neighbour))
            {
                if (!neighbour)
                    return 0;
                return neighbour.GetSampleVolume(sampleX, sampleZ, depth);
            }

            // Uses the current buffer, not the pending one. Example: normalized 0.25 with MaxSizeY
            // 40 is 10 units; with depth 4 it is capped to 4, and with 0.5 by 0.5 samples the
            // volume is 4 * 0.25 = 1.
            var sampleHeight = _internalTerrain.GetHeight(sampleX, sampleZ) * _sizeData.MaxSizeY;
            if (sampleHeight > depth)
                sampleHeight = depth;
            return sampleHeight * _sizeData.SampleSizeX * _sizeData.SampleSizeZ;
        }

        /// <summary>
        /// Fraction of the sample's column already turned into particles, forwarded across tiles
        /// like the other reads.
        /// </summary>
        public float GetAccumulatedCutPercentage(int sampleX, int sampleZ)
        {
            if (NeighbourUtils.GetNeighbourFromSample(ref _sizeData, ref _neighbourData, ref sampleX, ref sampleZ,
                    out var neighbour))
            {
                if (!neighbour)
                    return 0;
                return neighbour.GetAccumulatedCutPercentage(sampleX, sampleZ);
            }

            return _accumulatedCutPercentages[sampleX, sampleZ];
        }

        /// <summary>
        /// Returns the slope stored by UpdateGradients; samples with no neighbour tile read as
        /// flat.
        /// </summary>
        public Vector2 GetGradient(int sampleX, int sampleZ)
        {
            if (NeighbourUtils.GetNeighbourFromSample(ref _sizeData, ref _neighbourData, ref sampleX, ref sampleZ,
                    out var neighbour))
            {
                if (!neighbour)
                    return Vector2.zero;
                return neighbour.GetGradient(sampleX, sampleZ);
            }

            return _gradients[sampleX, sampleZ];
        }

        /// <summary>
        /// Local position of a sample with the pending height, so raycasts and dust see the surface
        /// after this frame's edits.
        /// </summary>
        public Vector3 GetPositionFromSample(int sampleX, int sampleZ, bool worldSpace = false)
        {
            if (NeighbourUtils.GetNeighbourFromSample(ref _sizeData, ref _neighbourData, ref sampleX, ref sampleZ,
                    out var neighbour))
            {
                if (!neighbour)
                    return Vector3.zero;
                return neighbour.GetPositionFromSample(sampleX, sampleZ, worldSpace);
            }
            else
            {
                Vector3 result;
                // Example: sample (4, 2) with 0.5 unit spacing sits at x 2, z 1.
                result.x = sampleX * _sizeData.SampleSizeX;
                result.z = sampleZ * _sizeData.SampleSizeZ;

                // We return new height that will be the height to apply when all things finish updated this frame if there was any cutting or merging (or compaction) done.
                // On the next frame it will be the height.
                result.y = GetNewHeight(sampleX, sampleZ, false);

                // Only the translation is added; rotation and scale of the transform are not
                // applied.
                if (worldSpace)
                    result += transform.position;
                return result;
            }
        }

        // Sample values and offset from border of the given sample.
        public void GetSampleFromPosition(float posX, float posZ, out int sampleX, out int sampleZ, out float xOffset,
            out float zOffset)
        {
            // Half a sample is added before flooring so the position snaps to the nearest sample
            // instead of the one to its lower left.
            var xPosWithoutOffset = posX - transform.position.x;
            xPosWithoutOffset += _sizeData.SampleSizeX / 2;

            xPosWithoutOffset /= _sizeData.SampleSizeX;
            sampleX = Mathf.FloorToInt(xPosWithoutOffset);

            var zPosWithoutOffset = posZ - transform.position.z;
            zPosWithoutOffset += _sizeData.SampleSizeZ / 2;

            zPosWithoutOffset /= _sizeData.SampleSizeZ;
            sampleZ = Mathf.FloorToInt(zPosWithoutOffset);

            // Offsets are in sample units relative to that nearest sample, in [-0.5, 0.5).
            // Example: local x 1.3 with 0.5 spacing gives (1.3 + 0.25) / 0.5 = 3.1, so sample 3
            // and offset 2.6 - 3 = -0.4; no range check is made on the indices.
            xOffset = (posX - transform.position.x) / _sizeData.SampleSizeX - sampleX;
            zOffset = (posZ - transform.position.z) / _sizeData.SampleSizeZ - sampleZ;
        }

        /// <summary>
        /// Writes one normalized height on this tile and returns the height actually stored after
        /// clamping and grow-stopping.
        /// </summary>
        private float SetHeight_Internal(int sampleX, int sampleZ, float height)
        {
            // Heights are normalized; values outside 0..1 are clamped, so a cut below zero stops
            // at zero.
            height = Mathf.Clamp(height, 0, 1);

            // Calculate offset of the new height and the old one.
            var oldHeight = GetNewHeight(sampleX, sampleZ);
            // The change is measured against the pending height, so several edits in one frame
            // build on each other.
            var offset = height - oldHeight;

            // Changes below 1e-6 are ignored entirely: no write, no dirty flag and no Modified
            // mark.
            if (offset < 0.000001 && offset > -0.000001)
                return height;

            // Do it with raycast.
            if (offset > 0 && growStoppingLayers != 0 && GetSampleStatus(sampleX, sampleZ, SampleStatus.Blocked))
            {
                // The normalized growth is turned into world units to use as the ray length.
                var extraOffset = offset * _internalTerrain.GetMaxHeight();

                RaycastHit hitInfo;
                if (Physics.Raycast(new Ray(GetPositionFromSample(sampleX, sampleZ, true), Vector3.up), out hitInfo,
                        extraOffset,
                        growStoppingLayers))
                {
                    // Growth stops 0.001 below the hit. Example: growing 0.05 with MaxSizeY 40
                    // casts 2 units; a hit at 1.2 gives offset 1.199 and height old + 1.199 / 40.
                    offset = hitInfo.distance - 0.001f;
                    height = oldHeight + offset / _internalTerrain.GetMaxHeight();
                }
            }

            // Marks the terrain dirty so _FixedUpdate rebuilds the colliders, and widens the
            // active area to cover this sample.
            _internalTerrain.SetHeight(sampleX, sampleZ, height);
            _isDirty = true;
            // The Modified flag goes through ExecuteSetOperation so tiles sharing a border sample
            // are flagged as well.
            ActivateSample(sampleX, sampleZ);

            // Set modified.
            var data = new TerrainSetOperationData(sampleX, sampleZ, 0, false, SampleStatus.Modified, true);
            ExecuteSetOperation(ref setStatusOp, ref data);
            return height;
        }

        /// <summary>
        /// Grows the active rectangle to include the sample; after ResetActiveArea the first call
        /// sets all four bounds to that sample.
        /// </summary>
        public void ActivateSample(int sampleX, int sampleZ)
        {
            // Set active samples. They should not remain so always and be deactivated at the end of the frame (unless at leat one particle arrives near).
            if (sampleX < _activeAreaMinX)
                _activeAreaMinX = sampleX;
            // Indices are stored as given, without clamping to the grid.
            if (sampleX > _activeAreaMaxX)
                _activeAreaMaxX = sampleX;
            if (sampleZ < _activeAreaMinZ)
                _activeAreaMinZ = sampleZ;
            if (sampleZ > _activeAreaMaxZ)
                _activeAreaMaxZ = sampleZ;
        }

        /// <summary>
        /// Forwards to neighbours like the other reads; a missing neighbour reports the flag as
        /// unset.
        /// </summary>
        public bool GetSampleStatus(int sampleX, int sampleZ, SampleStatus flag)
        {
            if (NeighbourUtils.GetNeighbourFromSample(ref _sizeData, ref _neighbourData, ref sampleX, ref sampleZ,
                    out var neighbour))
            {
                if (!neighbour)
                    return false;
                return neighbour.GetSampleStatus(sampleX, sampleZ, flag);
            }

            // True only when every bit of flag is set, so passing None always yields true.
            return (_statuses[sampleX, sampleZ] & flag) == flag;
        }

        /// <summary>
        /// Also serves as the callback for MathUtils.Dilate in ProcessBlockedSamples.
        /// </summary>
        public void BlockSample(int sampleX, int sampleZ)
        {
            // Notify.
            var data = new TerrainSetOperationData(sampleX, sampleZ, 0, false, SampleStatus.Blocked, true);
            ExecuteSetOperation(ref setStatusOp, ref data);
        }

        // Gets height in whole number or normalized.
        public float GetHeight(int sampleX, int sampleZ, bool normalized = true, bool worldSpace = false)
        {
            // Same forwarding as the other reads; a missing neighbour gives height 0.
            if (NeighbourUtils.GetNeighbourFromSample(ref _sizeData, ref _neighbourData, ref sampleX, ref sampleZ,
                    out var neighbour))
            {
                if (!neighbour)
                    return 0;
                return neighbour.GetHeight(sampleX, sampleZ, normalized, worldSpace);
            }

            // Reads the current buffer. Example: 0.25 normalized with MaxSizeY 40 is 10 units,
            // plus transform.position.y when worldSpace is set.
            var height = _internalTerrain.GetHeight(sampleX, sampleZ);
            if (!normalized)
                height *= _sizeData.MaxSizeY;

            if (worldSpace)
                height += transform.position.y;

            return height;
        }

        /// <summary>
        /// Reads the pending buffer that edits write to, which becomes current after _FixedUpdate
        /// swaps the buffers.
        /// </summary>
        public float GetNewHeight(int sampleX, int sampleZ, bool normalized = true, bool worldSpace = false)
        {
            if (NeighbourUtils.GetNeighbourFromSample(ref _sizeData, ref _neighbourData, ref sampleX, ref sampleZ,
                    out var neighbour))
            {
                if (!neighbour)
                    return 0;
                return neighbour.GetNewHeight(sampleX, sampleZ, normalized, worldSpace);
            }

            // Conversion to world units and the world offset are the same as in GetHeight.
            var height = _internalTerrain.GetNewHeight(sampleX, sampleZ);
            if (!normalized)
                height *= _sizeData.MaxSizeY;

            if (worldSpace)
                height += transform.position.y;

            return height;
        }

        /// <summary>
        /// Highest point of the terrain bounds, optionally offset by the transform height.
        /// </summary>
        public float GetTerrainTopPos(bool worldPosition = false)
        {
            var height = _internalTerrain.GetBounds().max.y;
            if (worldPosition)
            {
                height += transform.position.y;
            }

            // The renderer is optional, so with no renderer no visual merge distance is
            // subtracted.
            if (_terrainRenderer != null)
            {
                if (_terrainRenderer.enableVisualMerge)
                {
                    height -= _terrainRenderer.visualMergeDistance;
                }
            }

            return height;
        }

        /// <summary>
        /// Lowers a sample to height and turns the removed soil into a particle column queued in
        /// pendingParticlesData; height uses the same units as isNormalized.
        /// </summary>
        public void Cut(List<Manager.BornParticleData> pendingParticlesData, int sampleX, int sampleZ, float height = 0f,
            bool isNormalized = true)
        {
            // The pending height is used so a second cut in the same frame does not create
            // particles for soil already removed.
            var prevHeight = GetNewHeight(sampleX, sampleZ, isNormalized);

            // Cutting at or above the current surface removes nothing and spawns nothing.
            if (prevHeight <= height)
                return;

            // Height subtract.
            var data = new TerrainSetOperationData(sampleX, sampleZ, height, isNormalized);
            // The operation returns the height it stored, not an amount, so the column below is
            // prevHeight minus that. Example: 0.6 cut to 0.4 gives a 0.2 column.
            var accumulatedCut = ExecuteSetOperation(ref setHeightOp, ref data);

            // Dust particles:
            if (dustParticleSystem != null && UnityEngine.Random.Range(0.0f, 1.0f) < dustProbabilityOnCut)
            {
                // Dust is cosmetic and rolled independently for each cut sample.
                CreateDust(sampleX, sampleZ);
            }

            // The generator gets the previous cut fraction and returns the new one, which is
            // written back so partial cuts add up across frames.
            var newCutPercentage =
                _particleGenerator.CreateParticleColumn(pendingParticlesData, sampleX, sampleZ, prevHeight - accumulatedCut, GetAccumulatedCutPercentage(sampleX, sampleZ), isNormalized, 0.0f);

            // The earlier ExecuteSetOperation call may have rewritten data's coordinates to a
            // neighbour's, so they are reset before reuse.
            data.sampleX = sampleX;
            data.sampleZ = sampleZ;
            data.value = newCutPercentage;
            ExecuteSetOperation(ref setAccumulatedHeightPercentageOp, ref data);
        }

        /// <summary>
        /// Spawns a dust effect as a child of the terrain at the sample's world position.
        /// </summary>
        public void CreateDust(int sampleX, int sampleZ)
        {
            // Create optional dust having into account the boost.
            var sys = Instantiate(dustParticleSystem, GetPositionFromSample(sampleX, sampleZ, true),
                Quaternion.identity, transform);
            // Start lifetime is jittered by up to one second either way so bursts do not fade out
            // together.
            var regSysPars = sys.main;
            regSysPars.startLifetime = regSysPars.startLifetime.constant + UnityEngine.Random.Range(-1.0f, 1.0f);
            sys.Play();
        }
        
        /// <summary>
        /// Indexes this tile's cut-fraction grid directly without neighbour forwarding, so the
        /// sample must lie inside this terrain.
        /// </summary>
        public void CreateParticleColumn(List<Manager.BornParticleData> particleData, int sampleX, int sampleZ, float height, bool isNormalized = true, float heightOffset = 0.0f)
        {
            _particleGenerator.CreateParticleColumn(particleData, sampleX, sampleZ, height, _accumulatedCutPercentages[sampleX, sampleZ], isNormalized, heightOffset);
        }

        /// <summary>
        /// Relays contacts from the particle manager to subscribers of OnParticleContact.
        /// </summary>
        public void NotifyParticlesImpact(IParticleManager particleMgr, Manager.ContactData[] contactData, int[] contactIndices, int start, int end)
        {
            OnParticleContact?.Invoke(particleMgr, contactData, contactIndices, start, end);
        }

        /// <summary>
        /// Disabled erosion also stops the timer, so it resumes from its previous value when
        /// re-enabled.
        /// </summary>
        private void ProcessNeedErosionSamples()
        {
            if (!enableErosion) return;

            // The counter is checked before it is incremented and reset even when the queue is
            // empty. With fixedDeltaTime 0.02 and a 2 second wait, erosion runs about every 101
            // calls.
            if (_erosionTimeCounter > erosionWaitTime)
            {
                _erosionTimeCounter = 0.0f;
                if (_needErosionSamples.Count > 0)
                {
                    _eroder.ErodeTerrain(_needErosionSamples);
                    ClearNeedErosionSamples();
                }
            }

            // Advancing by fixedDeltaTime assumes one call per fixed step.
            _erosionTimeCounter += Time.fixedDeltaTime;
        }

        /// <summary>
        /// Listeners are notified before the Modified flags are removed, and removing them queues
        /// erosion checks for those samples.
        /// </summary>
        private void ProcessModifiedSamples()
        {
            if (_modifiedSamples.Count > 0)
            {
                // Carries the live list; it is cleared right after the event returns.
                var data = new ModifiedTerrainData(Id, _modifiedSamples);
                OnTerrainModified?.Invoke(data);
            }

            // Runs even with an empty list, which then does nothing.
            ClearModifiedSamplesList();
        }

        private void ProcessBlockedSamples()
        {
            // The active area is padded by blockedSamplesGrow on each side and clamped to the
            // grid. Example: X 10..12 with grow 2 gives 8..14.
            if (_blockedSamples.Count <= 0) return;

            // We dilate * 2 to make a smooth border.
            var minXBlocked = Mathf.Max(_activeAreaMinX - blockedSamplesGrow, 0);
            var maxXBlocked = Mathf.Min(_activeAreaMaxX + blockedSamplesGrow, _sizeData.NumSamplesX - 1);
            var minZBlocked = Mathf.Max(_activeAreaMinZ - blockedSamplesGrow, 0);
            var maxZBlocked = Mathf.Min(_activeAreaMaxZ + blockedSamplesGrow, _sizeData.NumSamplesZ - 1);

            // The guard skips dilation when the padded rectangle is empty, such as when the active
            // area was never set.
            if (minXBlocked <= maxXBlocked && minZBlocked <= maxZBlocked)
            {
                MathUtils.Dilate(ref _blocked, ref _blockedAux, minXBlocked, minZBlocked, maxXBlocked, maxZBlocked,
                    blockedSamplesGrow, BlockSample);
            }
        }


        // Auxiliar variables for efficiency.
        private float _LODUpdateDelayCounter;
        /// <summary>
        /// Countdown for LOD updates and accumulator for the erosion interval, both advanced in the
        /// end-of-frame pass.
        /// </summary>
        private float _erosionTimeCounter;

        /// <summary>
        /// Central-difference slope of the pending heights, for the whole grid or only the active
        /// area. Samples past the edge come from neighbour tiles, or read as 0 when none exists.
        /// </summary>
        private void UpdateGradients(bool fullUpdate = false)
        {
            // Precomputed 1 / (2 * SampleSizeX); both components divide by this spacing.
            var newSampleSizeX = 1 / (_sizeData.SampleSizeX * 2);
            var startX = fullUpdate ? 0 : _activeAreaMinX;
            var startZ = fullUpdate ? 0 : _activeAreaMinZ;

            float next, prev, post;
            for (var i = startZ; i < (fullUpdate ? _sizeData.NumSamplesZ : _activeAreaMaxZ + 1); ++i)
            {
                // A sliding window of three heights is kept, so each step fetches only the next
                // sample.
                prev = GetNewHeight(startX - 1, i, false);
                post = GetNewHeight(startX, i, false);

                for (var j = startX; j < (fullUpdate ? _sizeData.NumSamplesX : _activeAreaMaxX + 1); ++j)
                {
                    next = GetNewHeight(j + 1, i, false);
                    // Stored as previous minus next, so the value is positive when the ground
                    // falls toward higher X. Example: heights 1.0 and 0.6 two samples apart with
                    // 0.5 spacing give 0.4.
                    var gradient = (prev - next) * newSampleSizeX;
                    var grad = _gradients[j, i];
                    grad.x = gradient;
                    _gradients[j, i] = grad;

                    prev = post;
                    post = next;
                }
            }

            // Second pass does the same along Z for the y component, keeping the x component from
            // the first pass.
            for (var j = startX; j < (fullUpdate ? _sizeData.NumSamplesX : _activeAreaMaxX + 1); ++j)
            {
                prev = GetNewHeight(j, startZ - 1, false);
                post = GetNewHeight(j, startZ, false);

                for (var i = startZ; i < (fullUpdate ? _sizeData.NumSamplesZ : _activeAreaMaxZ + 1); ++i)
                {
                    next = GetNewHeight(j, i + 1, false);
                    var newDiff = (prev - next) * newSampleSizeX;
                    var grad = _gradients[j, i];
                    grad.y = newDiff;
                    _gradients[j, i] = grad;

                    prev = post;
                    post = next;
                }
            }
        }

        /// <summary>
        /// Min above max makes the rectangle empty, so loops from min to max run zero times and the
        /// first ActivateSample sets every bound.
        /// </summary>
        private void ResetActiveArea()
        {
            _activeAreaMinX = _sizeData.NumSamplesX;
            _activeAreaMinZ = _sizeData.NumSamplesZ;
            _activeAreaMaxX = -1;
            _activeAreaMaxZ = -1;
        }

        /// <summary>
        /// Order matters: erosion consumes checks queued earlier, then modified and blocked samples
        /// are unflagged, which queues new checks for a later pass.
        /// </summary>
        public void EndOfFrameActionsPreModifiers()
        {
            // Called before the active area reset below, since ClearBlockedSamplesList walks that
            // rectangle.
            ProcessNeedErosionSamples();
            ProcessModifiedSamples();
            ClearBlockedSamplesList();

            // Catches Modified and Blocked bits left on samples not in the lists.
            ClearSampleStatuses();

            // The LOD and vegetation refresh runs at most once per LODUpdateDelay seconds of fixed
            // time.
            _LODUpdateDelayCounter -= Time.fixedDeltaTime;
            if (_LODUpdateDelayCounter <= 0)
            {
                _LODUpdateDelayCounter = LODUpdateDelay;
                _internalTerrain.UpdateLODandVegetation();
            }

            // Samples activated after this point start a fresh rectangle for the next frame.
            ResetActiveArea();
        }

        /// <summary>
        /// Dilates only the samples blocked since the last pre-modifier pass, which cleared the
        /// previous set.
        /// </summary>
        public void EndOfFrameActionsPostModifiers()
        {
            ProcessBlockedSamples();
        }

        /// <summary>
        /// TerrainRenderer and TerrainCollider are not required components, so those references may
        /// be null.
        /// </summary>
        void Awake()
        {
            _obiCollider = GetComponent<ObiCollider>();
            _collider = GetComponent<TerrainCollider>();
            _internalTerrain = GetComponent<TerrainWrapper>();
            _terrainRenderer = GetComponent<TerrainRenderer>();
        }

        /// <summary>
        /// Inspector guard that keeps these values from going negative.
        /// </summary>
        void OnValidate()
        {
            if (compactionDepth < 0)
                compactionDepth = 0;
            if (minimumDistanceOnContact < 0)
                minimumDistanceOnContact = 0;
            if (growVoidRatio < 0)
                growVoidRatio = 0;
        }

        /// <summary>
        /// Forwards to the wrapper, if one was cached.
        /// </summary>
        internal void Reset()
        {
            _internalTerrain?.Reset();
        }

        /// <summary>
        /// Enter and stay both go to OnCollision, so a compactor presses the soil on every physics
        /// step while touching.
        /// </summary>
        void OnCollisionEnter(Collision collision)
        {
            OnCollision(collision);
        }

        private void OnCollisionStay(Collision collision)
        {
            OnCollision(collision);
        }

        void OnCollision(Collision collision)
        {
            if (!_isInitialized)
                return;
            if (!enableCompaction)
                return;

            // We prepare particles to be removed with the contact and to modifice the terrain.
            var tmod = collision.collider.GetComponent<TerrainModifier>();

            // Only TerrainModifier objects of type COMPACTOR compact the soil; any other collider
            // is ignored.
            if (tmod == null || tmod.ModifierType != TerrainModifier.Type.COMPACTOR)
                return; // No modifier or not a machine, we should not destroy it for interaction with non playable objects.

            _compactor.OnContact(tmod, collision);
        }

        /// <summary>
        /// Recomputes gradients every rendered frame over the current active area only.
        /// </summary>
        void Update()
        {
            if (!_isInitialized)
                return;
            UpdateGradients();
        }

        /// <summary>
        /// The emitter's material is destroyed here, together with the terrain.
        /// </summary>
        void OnDestroy()
        {
            if (_obiEmitter != null && _obiEmitter.EmitterMaterial != null)
            {
                // UnityEngine.Object method is the only one that works.
                DestroyImmediate(_obiEmitter.EmitterMaterial);
            }
        }

        /// <summary>
        /// Stores a sample's accumulated cut fraction; the value is saved as given and
        /// normalization does not apply.
        /// </summary>
        public class SetAccumulatedHeightPercentageOperation : ITerrainSetOperation
        {
            public float Execute(DeformableTerrain terrain, ref SizeDataStruct sizes,
                ref NeighbourDataStruct neighbours,
                TerrainSetOperationData data)
            {
                // Out-of-range coordinates return 0 without writing.
                if (data.sampleX < 0 || data.sampleX > sizes.NumSamplesX || data.sampleZ < 0 ||
                    data.sampleZ > sizes.NumSamplesZ)
                {
                    return 0.0f;
                }

                // Writes the target terrain's grid, which may be a neighbour when routed through
                // ExecuteSetOperation.
                terrain._accumulatedCutPercentages[data.sampleX, data.sampleZ] =
                    data.value;
                return 0;
            }
        }

        /// <summary>
        /// Adds an offset to the pending height and returns the change actually applied, in the
        /// caller's units.
        /// </summary>
        public class SetHeightOffsetOperation : ITerrainSetOperation
        {
            public float Execute(DeformableTerrain terrain, ref SizeDataStruct sizes, ref NeighbourDataStruct neighbours,
                TerrainSetOperationData data)
            {
                if (data.sampleX < 0 || data.sampleX > sizes.NumSamplesX || data.sampleZ < 0 ||
                    data.sampleZ > sizes.NumSamplesZ)
                {
                    return 0.0f;
                }

                // Offsets close to zero are returned unchanged without touching the terrain.
                var offset = data.value;
                if (offset < 0.000001 && offset > -0.0000001)
                    return offset;

                // World offsets become normalized. Example: -2 units with MaxSizeY 40 is -0.05.
                if (!data.normalized)
                    offset /= sizes.MaxSizeY;

                var currentHeight =
                    terrain.GetNewHeight(data.sampleX, data.sampleZ);

                // Clamping can shrink the change: from 0.03, -0.05 stops at 0, so the applied
                // offset is -0.03, returned as -1.2 units.
                offset = terrain.SetHeight_Internal(data.sampleX, data.sampleZ, currentHeight + offset) - currentHeight;

                if (data.normalized)
                    return offset;
                return offset * sizes.MaxSizeY;
            }
        }

        /// <summary>
        /// Sets an absolute height and returns the height stored after clamping and grow-stopping,
        /// in the caller's units.
        /// </summary>
        public class SetHeightOperation : ITerrainSetOperation
        {
            public float Execute(DeformableTerrain terrain, ref SizeDataStruct sizes, ref NeighbourDataStruct neighbours,
                TerrainSetOperationData data)
            {
                if (data.sampleX < 0 || data.sampleX > sizes.NumSamplesX || data.sampleZ < 0 ||
                    data.sampleZ > sizes.NumSamplesZ)
                {
                    return 0.0f;
                }

                // Example: 8 units with MaxSizeY 40 is 0.2 normalized; 50 units would clamp to 1
                // and return 40.
                var height = data.value;

                if (!data.normalized)
                    height /= sizes.MaxSizeY;

                // Goes through SetHeight_Internal so dirty marking, activation and the Modified
                // flag all happen.
                height = terrain.SetHeight_Internal(data.sampleX, data.sampleZ,
                    height);

                if (data.normalized)
                    return height;
                return height * sizes.MaxSizeY;
            }
        }

        /// <summary>
        /// Sets or clears one status flag and keeps the queues and the blocked mirror in step;
        /// statusFlag should be a single flag for the switch to match. Coordinates are used
        /// directly, so they must lie in the target's grid.
        /// </summary>
        public class SetStatusOperation : ITerrainSetOperation
        {
            public float Execute(DeformableTerrain terrain, ref SizeDataStruct sizes, ref NeighbourDataStruct neighbours,
                TerrainSetOperationData data)
            {
                // A sample already in the requested state is left alone, so queues never get the
                // same sample twice in a row.
                if (data.newStatus == terrain.GetSampleStatus(data.sampleX, data.sampleZ, data.statusFlag))
                {
                    return 0;
                }

                // The flag bit is set first; each case then records the sample in its queue and
                // widens the active area where needed.
                if (data.newStatus)
                {
                    terrain._statuses[data.sampleX, data.sampleZ] |= data.statusFlag;
                    switch (data.statusFlag)
                    {
                        // Blocked samples are kept in the bool grid for fast checks and in the
                        // list for clearing.
                        case SampleStatus.Blocked:
                            terrain._blocked[data.sampleX, data.sampleZ] = true;
                            terrain._blockedSamples.Add(new Sample(data.sampleX, data.sampleZ));
                            terrain.ActivateSample(data.sampleX, data.sampleZ);
                            break;
                        case SampleStatus.NeedsErosionCheck:

                            // If there is a neighbour at a certain side, we will perform erosion with him so we do not want to erode this one.
                            // If not, yes, because we do not have a neighbour by our side.
                            // Calculate the side corresponding to the sample.

                            if (NeighbourUtils.IsAffectingTopOrRightNeighbours(ref sizes, ref neighbours, data.sampleX, data.sampleZ))
                            {
                                // XOR removes the bit set just above, so the sample is left for
                                // the neighbouring tile to erode.
                                terrain._statuses[data.sampleX, data.sampleZ] ^= data.statusFlag;
                            }
                            else
                            {
                                // Only queued samples are eroded, and activation keeps them inside
                                // this frame's active rectangle.
                                terrain._needErosionSamples.Add(new Sample(data.sampleX, data.sampleZ));
                                terrain.ActivateSample(data.sampleX, data.sampleZ);
                            }

                            break;
                        // Stores the flattened index so listeners can decode it with
                        // FromOneToTwoDimensionIndex.
                        case SampleStatus.Modified:

                            terrain._modifiedSamples.Add(
                                data.sampleZ * terrain.SizeData.NumSamplesX + data.sampleX);

                            break;
                    }
                }
                else
                {
                    // Clearing only removes the bit; the matching list entries are dropped in bulk
                    // by the callers.
                    terrain._statuses[data.sampleX, data.sampleZ] &= ~data.statusFlag;

                    // Freed Modified or Blocked samples are re-queued for an erosion check on the
                    // same terrain, called directly and not through ExecuteSetOperation.
                    if (terrain.enableErosion)
                        if (data.statusFlag == SampleStatus.Modified || data.statusFlag == SampleStatus.Blocked)
                        {
                            // Unsetting NeedsErosionCheck never enters this branch, so the
                            // recursion stops after one level.
                            var setData = new TerrainSetOperationData(data.sampleX, data.sampleZ, 0.0f, false,
                                SampleStatus.NeedsErosionCheck, true);
                            Execute(terrain, ref sizes, ref neighbours,
                                setData);
                        }
                }

                return 0;
            }
        }

        /// <summary>
        /// Updates a sample's void ratio from a target height without changing the height itself;
        /// always returns 0.
        /// </summary>
        public class SetVoidRatioOperation : ITerrainSetOperation
        {
            public float Execute(DeformableTerrain terrain, ref SizeDataStruct sizes, ref NeighbourDataStruct neighbours,
                TerrainSetOperationData data)
            {
                if (data.sampleX < 0 || data.sampleX > sizes.NumSamplesX || data.sampleZ < 0 ||
                    data.sampleZ > sizes.NumSamplesZ)
                {
                    return 0.0f;
                }

                // The pending height is the reference, so compaction measures from the surface
                // after this frame's edits.
                var prevHeight = terrain.GetNewHeight(data.sampleX, data.sampleZ);

                var height =
                    data.value;
                if (!data.normalized)
                    height /= sizes.MaxSizeY;

                // Compression depth is the drop from the previous height to the target, both
                // normalized. Example: 0.5 pressed to 0.48 passes 0.02 and 0.5.
                var newVoidRatio =
                    Compactor.CalculateNewVoidRatio(terrain, data.sampleX, data.sampleZ, prevHeight - height,
                        prevHeight);

                // Only the Compactor's stored ratio changes; any height change has to be applied
                // separately.
                terrain._compactor.SetVoidRatio(data.sampleX, data.sampleZ, newVoidRatio);

                return 0;
            }
        }
    }
}
